/*
 * Imports CustomizedViewTypeComposition entities from XMI by wrapping the element importer that
 * the context holds as IElementImportInstance. Nearly every hook is forwarded to it unchanged.
 * This class adds only three things: the two Guid attributes CompositionUuid and
 * CustomizedCompositionUuid, revision lookups through the NHibernate session, and the registration
 * of deleted entities when an import starts. GetAttributes fills both Guid attributes with the
 * Guid.Empty string when the XML lacks them, so the update and equality steps given its output
 * find both keys. For both attributes, a missing value means Guid.Empty on the entity.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The generic arguments bind the base importer to this entity type and to ImportContext, which
    /// supplies the element importer, the configuration and the NHibernate session used below.
    /// </summary>
    public class CustomizedViewTypeCompositionImport : EntityImportBase<CustomizedViewTypeComposition, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(CustomizedViewTypeComposition entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Only an Unfulfilled answer from the element importer is passed on, so the entity
            // waits for its references; every other answer becomes NotInvolved, as this type
            // resolves no references of its own.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context)== RequiredReferencesState.Unfulfilled)
            {
                return RequiredReferencesState.Unfulfilled;
            }
            
            return RequiredReferencesState.NotInvolved;
        }

        public override void UpdateAttributes(CustomizedViewTypeComposition entity, Dictionary<string, string> attributes, ImportContext context)
        {
                        // The element importer writes its shared attributes first; this class then
                        // sets the two Guid attributes below.
                        context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // ExecuteAttributeMerge checks each attribute name against this list to decide whether
            // that attribute is written at all.
            IList<string> keys = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("CompositionUuid", keys))
            {
                if (attributes.ContainsKey("CompositionUuid"))
                {
                    // XmlConvert.ToGuid throws a FormatException for a value that is not a Guid
                    // string, which aborts the update.
                    entity.CompositionUuid = System.Xml.XmlConvert.ToGuid(attributes["CompositionUuid"]);
                }
                else
                {
                    // An absent attribute clears the field to Guid.Empty instead of keeping the
                    // previous value, matching the default that GetAttributes inserts.
                    entity.CompositionUuid = Guid.Empty;
                }
            }
            // Same rules as CompositionUuid: parsed when present, Guid.Empty when absent, and left
            // untouched when the ignore list excludes it.
            if (ExecuteAttributeMerge("CustomizedCompositionUuid", keys))
            {
                if (attributes.ContainsKey("CustomizedCompositionUuid"))
                {
                    entity.CustomizedCompositionUuid = System.Xml.XmlConvert.ToGuid(attributes["CustomizedCompositionUuid"]);
                }
                else
                {
                    entity.CustomizedCompositionUuid = Guid.Empty;
                }
            }
        }

        public override void ReadFileStreamReference(CustomizedViewTypeComposition entity, XmlReader reader, ImportContext context)
        {
            // File streams, references, parent links and the identifier getters are handled wholly
            // by the element importer; this type adds nothing to them.
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(CustomizedViewTypeComposition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(CustomizedViewTypeComposition entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The element importer gets the first chance, and a Processed or Error result ends the
            // merge here.
            var result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (result == ChildMergeState.Processed || result == ChildMergeState.Error)
            {
                return result;
            }
            // Elements from any other namespace are not entities and are skipped.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Ignore;
            }
            // An entity element without a type name stops the import with an ImportException; one
            // with a type name is still ignored, since this importer merges no child entities
            // itself.
            if (this.GetEntityTypeName(xmlReader) == null)
            {
                 throw new ImportException("Child entity must provide a type name.");  
            }
            return ChildMergeState.Ignore;
        }

        public override void SetParent(CustomizedViewTypeComposition entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(CustomizedViewTypeComposition entity, string uuid, ImportContext context)
        {
            // Unlike GetUuid, the setter writes the entity directly; a malformed uuid string makes
            // XmlConvert.ToGuid throw.
            entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(CustomizedViewTypeComposition entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(CustomizedViewTypeComposition entity, string ouid, ImportContext context)
        {
            entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(CustomizedViewTypeComposition entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(CustomizedViewTypeComposition entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid,context);
        }

        public override string GetCuid(CustomizedViewTypeComposition entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(CustomizedViewTypeComposition entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
                {
                    return true;
                }
            return false;
        }

        public override bool CheckForModificationsOnTarget(CustomizedViewTypeComposition entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Finds the revision recorded for this entity at the merge replication point; if there
            // is none, the target counts as unmodified.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // A current Version above the version stored at that point means the target changed
            // since then; for example, EntityVersion 3 with Version 5 returns true, while 5 with 5
            // returns false.
            if (revision != null && revision.EntityVersion < entity.Version)
                {
                    return true;
                }
            return false;
        }
        public override bool CheckEqualityOnAttributes(CustomizedViewTypeComposition entity, Dictionary<string, string> attributes, ImportContext context)
        {
			// Own attributes are compared first, and the first mismatch returns false before the
			// element importer is asked; attributes excluded by the list are not compared.
			IList<string> keys = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("CompositionUuid", keys))
            {
                if (attributes.ContainsKey("CompositionUuid"))
                {
                    if (entity.CompositionUuid != System.Xml.XmlConvert.ToGuid(attributes["CompositionUuid"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing attribute counts as equal only when the entity holds Guid.Empty,
                    // the same default UpdateAttributes would write.
                    if (entity.CompositionUuid != Guid.Empty)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("CustomizedCompositionUuid", keys))
            {
                if (attributes.ContainsKey("CustomizedCompositionUuid"))
                {
                    if (entity.CustomizedCompositionUuid != System.Xml.XmlConvert.ToGuid(attributes["CustomizedCompositionUuid"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CustomizedCompositionUuid != Guid.Empty)
                    {
                        return false;
                    }
                }
            }
            // All own attributes matched, so the result now rests on the element importer's shared
            // attributes.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(CustomizedViewTypeComposition entity, Dictionary<string, string> references, ImportContext context)
        {
            // Any state other than Equal, such as Inequal or Unknown, is passed on unchanged; this
            // type adds no reference comparisons.
            var result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Equal)
            {
                return result;
            }
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(CustomizedViewTypeComposition entity, XmlReader reader, ImportContext context)
        {
            // Same pass-through as for references: the element importer's state decides.
            var result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != ComparisionState.Equal)
            {
                return result;
            }
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(CustomizedViewTypeComposition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
			// Entries from the element importer are copied first; Dictionary.Add throws an
			// ArgumentException if they already hold CompositionUuid or CustomizedCompositionUuid.
			foreach (var entry in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(entry.Key, entry.Value);
            }
            
			if(xmlAttributes.ContainsKey("CompositionUuid"))
            {
                attributes.Add("CompositionUuid", xmlAttributes["CompositionUuid"]);
            } else
            {
                // A missing attribute becomes the XmlConvert string of Guid.Empty, so parsing it
                // later with XmlConvert.ToGuid succeeds and yields Guid.Empty.
                attributes.Add("CompositionUuid", System.Xml.XmlConvert.ToString(System.Guid.Empty));
            }
			if(xmlAttributes.ContainsKey("CustomizedCompositionUuid"))
            {
                attributes.Add("CustomizedCompositionUuid", xmlAttributes["CustomizedCompositionUuid"]);
            } else
            {
                attributes.Add("CustomizedCompositionUuid", System.Xml.XmlConvert.ToString(System.Guid.Empty));
            }
            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            // Only the element importer's references are copied; this type contributes none.
            foreach (var entry in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(entry.Key, entry.Value);
            }
            
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // Own attribute names are resolved here before the element importer is asked; a value
            // that is not a Guid string throws instead of returning false.
            if (attributeName == "CompositionUuid")
            {
                value = System.Xml.XmlConvert.ToGuid(attributeValue);
                return true;
            }
            if(attributeName == "CustomizedCompositionUuid")
            {
                value = System.Xml.XmlConvert.ToGuid(attributeValue);
                return true;
            }
            // For any other name, the element importer's result and out value are passed on.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            
            return false;
        }

        public override long GetLastRevisionId(CustomizedViewTypeComposition entity, ImportContext context)
        {
            // Returns the revision point id of the latest stored revision; without any revision,
            // the base class decides.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.CustomizedViewTypeCompositionRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
                        // Deleted entities are registered only when the import mode is not
                        // CreateOrMerge and conflicts are set to Ignore; in every other
                        // combination nothing is recorded.
                        if (context.Configuration.ImportMode != ImportMode.CreateOrMerge && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Ignore)
            {
                // Queries the deleted CustomizedViewTypeComposition revisions of the target
                // project through the NHibernate session.
                var deletedViewTypeCompositions = CustomizedViewTypeCompositionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedViewTypeComposition in deletedViewTypeCompositions)
                {
                    // Each deleted entity is identified by its id and its revision point id, with
                    // the three string parts left empty.
                    var viewTypeCompositionIdentifier = new EntityRevisionImportIdentifier(typeof(CustomizedViewTypeComposition),  deletedViewTypeComposition.CustomizedViewTypeCompositionId, string.Empty, string.Empty, string.Empty, deletedViewTypeComposition.CustomizedViewTypeCompositionRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(viewTypeCompositionIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var superEntry in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return superEntry;
            }
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Own attribute names come first, followed by the element importer's; as an iterator,
            // the method runs only when it is enumerated.
            yield return "CompositionUuid";
            yield return "CustomizedCompositionUuid";
            foreach (var superEntry in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return superEntry;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var superEntry in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return superEntry;
            }
        }

        public override void ResetRequiredReferences(CustomizedViewTypeComposition entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Forwarded to the base class, not to the element importer.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
