/*
 * Imports DocumentTemplateComposition entities from XMI by handing almost every step to the
 * IDependsRelationshipImportInstance held on the ImportContext. The attributes, references,
 * identifiers, file streams and children it handles are therefore exactly those that shared
 * importer handles. Methods returning a state or flag ask the shared importer first and pass a
 * non-success answer straight back, otherwise reporting success or a default. Entity-specific work
 * is limited to revisions: spotting target changes since a replication point, finding the last
 * revision point, and, during Initialize, registering deleted revisions for override imports. The
 * class holds no fields, so all state flows through the context and the NHibernate session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Specialises EntityImportBase for DocumentTemplateComposition with ImportContext as the
	/// context type, so each override below receives the typed entity and context.
	/// </summary>
	public class DocumentTemplateCompositionImport : ExportImportBaseComponent.XmiExportImport.EntityImportBase<DocumentTemplateComposition, ImportContext>
	{
		/// <summary>
		/// Returns ReferenceProblem only when the shared importer reports it; any other state it
		/// returns is turned into Ok here.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(DocumentTemplateComposition entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.ReferenceProblem)
				return RequiredReferencesState.ReferenceProblem;


			return RequiredReferencesState.Ok;
		}

		/// <summary>
		/// Attribute values reach the entity only through the shared importer.
		/// </summary>
		public override void UpdateAttributes(DocumentTemplateComposition entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
		}

		/// <summary>
		/// File stream references and contents are read and applied by the shared importer alone.
		/// </summary>
		public override void ReadFileStreamReference(DocumentTemplateComposition entity, System.Xml.XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);

		}

		public override void UpdateFileStream(DocumentTemplateComposition entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);

		}

		/// <summary>
		/// The removeReferences flag is passed through unchanged, so clearing versus adding
		/// references is decided by the shared importer.
		/// </summary>
		public override void UpdateReferences(DocumentTemplateComposition entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The shared importer gets the first chance at every child element. Any state other
			// than NotFound is returned unchanged. NotFound continues to the entity-namespace
			// checks below.
			ChildMergeState childMergeState = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (childMergeState != ChildMergeState.NotFound)
			{
				return childMergeState;
			}

			// A child in a foreign namespace is reported as unknown rather than raising an error.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.UnknownXmiElement;
			}

			// An element in the entities namespace that has no type name stops the import with an
			// ImportException.
			string entityTypeName = base.GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			switch (xmlReader.LocalName)
			{
			}
			// No local name is matched in the switch, so any element reaching here comes back as
			// UnknownXmiElement.
			return ChildMergeState.UnknownXmiElement;
		}

		public override void SetParent(DocumentTemplateComposition entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		/// <summary>
		/// Unique identifier support, and the Uuid, Ouid and Cuid getters and setters below, are
		/// answered by the shared importer, so identifiers are stored wherever it stores them.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(DocumentTemplateComposition entity, string uuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(DocumentTemplateComposition entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(DocumentTemplateComposition entity, string ouid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(DocumentTemplateComposition entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(DocumentTemplateComposition entity, string cuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(DocumentTemplateComposition entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// The stub flag is also written through the shared importer.
		/// </summary>
		public override void SetIsStub(DocumentTemplateComposition entity, bool value, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
		}

		/// <summary>
		/// True only when the shared importer recognises the name; the switch adds no names of its
		/// own, so every other name yields false.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
				return true;


			switch (localName)
			{
				default:
					return false;
			}

		}

		/// <summary>
		/// Looks up the revision saved for the merge replication point. If one exists and its
		/// EntityVersion is below the entity's current Version, the target changed after that
		/// point. Example: revision at version 3 and entity at version 5 gives true, while no
		/// revision or equal versions gives false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(DocumentTemplateComposition entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			DocumentTemplateCompositionRevision documentTemplateCompositionRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (documentTemplateCompositionRevision != null && documentTemplateCompositionRevision.EntityVersion < entity.Version)
				return true;

			return false;
		}

		/// <summary>
		/// Equality is decided wholly by the shared importer's attribute comparison.
		/// </summary>
		public override bool CheckEqualityOnAttributes(DocumentTemplateComposition entity, Dictionary<string, string> attributes, ImportContext context)
		{
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;


			return true;
		}

		/// <summary>
		/// Any state other than Equal from the shared importer is returned as is; Equal passes
		/// through.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(DocumentTemplateComposition entity, Dictionary<string, string> references, ImportContext context)
		{
			ComparisionState comparisionState = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (comparisionState != ComparisionState.Equal)
				return comparisionState;


			return ComparisionState.Equal;
		}

		/// <summary>
		/// Same pass-through rule as the reference comparison: only a non-Equal result from the
		/// shared importer changes the outcome.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(DocumentTemplateComposition entity, System.Xml.XmlReader reader, ImportContext context)
		{
			ComparisionState comparisionState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (comparisionState != ComparisionState.Equal)
				return comparisionState;


			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(DocumentTemplateComposition entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;


			return true;
		}

		/// <summary>
		/// Copies the shared importer's attributes into a new dictionary; a key repeated by that
		/// source would make Add throw ArgumentException.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>(); 
			foreach (KeyValuePair<string, string> attribute in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(attribute.Key, attribute.Value);
			}
			return attributes;
		}

		/// <summary>
		/// Builds a fresh dictionary from the shared importer's references under the same
		/// duplicate-key rule as GetAttributes.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>(); 
			foreach (KeyValuePair<string, string> reference in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(reference.Key, reference.Value);
			}
			return references;
		}


		/// <summary>
		/// Reading child entities and removing children for a replication point are both done by
		/// the shared importer.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);

		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Returns true with the shared importer's converted value when it knows the attribute
		/// name; otherwise false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
				return true;


			switch (attributeName)
			{


				default:
					return false;
			}

		}

		/// <summary>
		/// Prefers the revision point id of the entity's last stored revision and falls back to the
		/// base implementation's id when no revision exists.
		/// </summary>
		public override long GetLastRevisionId(DocumentTemplateComposition entity, ImportContext context)
		{
			DocumentTemplateCompositionRevision documentTemplateCompositionRevision = entity.GetLastRevision(context.NHibernateSession);
			if (documentTemplateCompositionRevision != null)
			{
				return documentTemplateCompositionRevision.DocumentTemplateCompositionRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Runs only when ImportMode is non-zero and conflicts resolve by Override. In that
			// case each deleted revision found for the target project is recorded in
			// ImportInformation as a deleted entity.
			if (context.Configuration.ImportMode != 0 && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Override)
			{
				foreach (DocumentTemplateCompositionRevision deletedEntity in DocumentTemplateCompositionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// The identifier carries the entity id and its revision point id, with the
					// three string identifier slots left empty.
					EntityRevisionImportIdentifier entity = new EntityRevisionImportIdentifier(typeof(DocumentTemplateComposition), deletedEntity.DocumentTemplateCompositionId, string.Empty, string.Empty, string.Empty, deletedEntity.DocumentTemplateCompositionRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entity);
				}
			}
		}

		/// <summary>
		/// Yields the shared importer's reference names lazily, so nothing is enumerated until the
		/// caller iterates.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (string referenceName in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
				yield return referenceName;

		}

		/// <summary>
		/// Attribute names come only from the shared importer and are yielded lazily as well.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			foreach (string attributeName in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
				yield return attributeName;

		}

		/// <summary>
		/// Single-child collection names are likewise just the shared importer's, yielded lazily.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (string childCollectionName in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
				yield return childCollectionName;
		}
		/// <summary>
		/// Required references are reset entirely by the shared importer.
		/// </summary>
		public override void ResetRequiredReferences(DocumentTemplateComposition entity, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}

		/// <summary>
		/// Defers wholly to the base implementation, with no entity-specific attribute defaults
		/// added.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

	}
}
