/*
 * Imports ProjectUserProfileRshp entities from XMI, mostly by passing each step to the
 * relationship importer on the import context. Reading attributes, references and file streams,
 * setting identifiers, parents and stubs, equality checks and child handling all come from that
 * importer, with at most a small post-check here. The class adds its own logic in a few places.
 * Child merges are narrowed to a short set of outcomes, and target-side changes are found by
 * comparing entity versions against the revision stored at the merge replication point. During
 * initialization, deleted entities of the target project are registered with the import
 * information so later steps can account for them.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProjectUserProfileRshpImport : EntityImportBase<ProjectUserProfileRshp, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(ProjectUserProfileRshp entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The importer's result is reduced to two outcomes: Undefined passes through, and any
            // other state becomes OK.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Undefined)
            {
                return RequiredReferencesState.Undefined;
            }
            return RequiredReferencesState.OK;
        }

        public override void UpdateAttributes(ProjectUserProfileRshp entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
        }

        public override void ReadFileStreamReference(ProjectUserProfileRshp entity, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(ProjectUserProfileRshp entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(ProjectUserProfileRshp entity, string oldId, System.Collections.Generic.Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // NothingChanged and Conflict are passed straight back; any other result from the
            // importer is replaced by one of the checks below.
            ChildMergeState result = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (result == ChildMergeState.NothingChanged || result == ChildMergeState.Conflict)
            {
                return result;
            }

            // Is the reader at the current local element part of the XMI document or not?
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // A node outside the configured entities namespace is not an entity, so it is
                // treated as modifiable without checking a type name.
                return ChildMergeState.Modifiable;
            }

            // An entity element must name its type. Without one the import stops with an
            // ImportException instead of merging a child of unknown type.
            string elementTypeName = GetEntityTypeName(xmlReader);
            if (elementTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.Modifiable;
        }

        public override void SetParent(ProjectUserProfileRshp entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Whether uuid, ouid and cuid are honoured is decided by the relationship importer
            // alone.
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);

        }

        public override void SetUuid(ProjectUserProfileRshp entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(ProjectUserProfileRshp entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(ProjectUserProfileRshp entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(ProjectUserProfileRshp entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(ProjectUserProfileRshp entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(ProjectUserProfileRshp entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(ProjectUserProfileRshp entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
			// An element counts as a child only when the relationship importer recognises its
			// local name.
			if(context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}

            return false;
        }

        public override bool CheckForModificationsOnTarget(ProjectUserProfileRshp entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
			// Reads the revision recorded at the merge replication point. The entity has changed
			// on the target if its current version is newer than that revision. For example,
			// EntityVersion 3 with entity.Version 5 gives true, while no stored revision gives
			// false.
			ProjectUserProfileRshpRevision revision = ProjectUserProfileRshpRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);

			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}

            return false;
        }

        public override bool CheckEqualityOnAttributes(ProjectUserProfileRshp entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
// Attribute equality is decided entirely by the relationship importer.
if(!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(ProjectUserProfileRshp entity, System.Collections.Generic.Dictionary<string, string> references, ImportContext context)
        {
           // Any state other than AreEqual is returned unchanged, so callers see the importer's
           // exact reason for a difference.
           ComparisionState result = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if(result != ComparisionState.AreEqual)
            {
                return result;
            }

            return ComparisionState.AreEqual;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ProjectUserProfileRshp entity, System.Xml.XmlReader reader, ImportContext context)
        {
// The preliminary file stream check passes through any state other than AreEqual in the same way.
ComparisionState result = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if(result != ComparisionState.AreEqual)
            {
                return result;
            }

            return ComparisionState.AreEqual;
        }

        public override bool CheckEqualityOnFileStreams(ProjectUserProfileRshp entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
// File stream equality likewise follows the relationship importer's verdict.
if(!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}

            return true;
        }

        public override System.Collections.Generic.Dictionary<string, string> GetAttributes(System.Collections.Generic.Dictionary<string, string> xmlAttributes, ImportContext context)
        {
			// The importer's pairs are copied into a new dictionary that the caller owns. Add
			// throws ArgumentException if the same key is yielded twice.
			System.Collections.Generic.Dictionary<string, string> attributes = new System.Collections.Generic.Dictionary<string, string>();
foreach(System.Collections.Generic.KeyValuePair<string, string> item in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(item.Key, item.Value);
			}

            return attributes;
        }

        public override System.Collections.Generic.Dictionary<string, string> GetReferences(System.Collections.Generic.Dictionary<string, string> xmlReferences, ImportContext context)
        {
			// References are copied the same way, with the same failure on a repeated key.
			System.Collections.Generic.Dictionary<string, string> references = new System.Collections.Generic.Dictionary<string, string>();
foreach(System.Collections.Generic.KeyValuePair<string, string> item in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(item.Key, item.Value);
			}

            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
// Child entities are read through the relationship importer against the given identifier.
context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
// Removal of children is handled by the relationship importer for the given replication point.
context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
value = null;
// Both the success flag and the value produced are the relationship importer's own.
if(context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

            return false;
        }

		public override long GetLastRevisionId(ProjectUserProfileRshp entity, ImportContext context)
		{
			// Unlike the exporter, which returns -1, a missing revision here falls back to the
			// base class answer.
			ProjectUserProfileRshpRevision lastRevision = ProjectUserProfileRshpRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
				
			if (lastRevision != null)
			{
				return lastRevision.ProjectUserProfileRshpRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

        public override void Initialize(ImportContextBase context)
        {
			// Deleted entities are recorded only when the import is not UpdateAll and no conflict
			// resolution mode is set. For example, an UpdateAll import registers nothing here.
			if (context.Configuration.ImportMode != ImportMode.UpdateAll && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Undefined)
			{
				// Called with no entity, so the lookup is scoped by the target project uuid alone.
				var entityRevisions = ProjectUserProfileRshpRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (ProjectUserProfileRshpRevision entityRevision in entityRevisions)
				{
					// Each identifier carries the deleted entity's id and revision point id, with
					// its three identifier strings left empty.
					EntityRevisionImportIdentifier entityReferenceInformation = new EntityRevisionImportIdentifier(typeof(ProjectUserProfileRshp), entityRevision.ProjectUserProfileRshpId, string.Empty, string.Empty, string.Empty, entityRevision.ProjectUserProfileRshpRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityReferenceInformation);
				}
			}
        }

        public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
        {
			// The name getters are iterators, so the importer is not called until the sequence is
			// enumerated.
			foreach(string item in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
			{
				yield return item;
			}
        }

        public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
        {
			foreach(string item in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
			{
				yield return item;
			}
        }

        public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
			foreach(string item in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return item;
			}
        }

        public override void ResetRequiredReferences(ProjectUserProfileRshp entity, ImportContext context)
        {
// Required references are reset by the relationship importer.
context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            // No entity-specific attributes are added; the base behaviour applies unchanged.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
