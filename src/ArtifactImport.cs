/*
 * Imports Artifact entities from XMI by handing almost every step to
 * context.IElementImportInstance and adding handling for the Artifact's Identifier attribute.
 * GetAttributes reads Identifier from the XML and defaults it to an empty string.
 * CheckEqualityOnAttributes compares it and UpdateAttributes writes it, and both skip that step
 * when ExecuteAttributeMerge rejects it given the list from GetAttributesToIgnoreByUpdate. That
 * list depends on the variant setting and on whether the entity is persisted with an Identifier.
 * Revision lookups through the NHibernate session show whether the target changed since a
 * replication point and give the last revision id. Initialize registers revisions of deleted
 * artifacts with ImportInformation in merge-changes mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using NHibernate.Exceptions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ArtifactImport : EntityImportBase<Artifact, ImportContext>
	{
        /// <summary>
        /// Shared static list that GetAttributesToIgnoreByUpdate returns to every caller, holding
        /// only the Identifier attribute name; since it is a mutable List, a change made by one
        /// caller would be seen by all.
        /// </summary>
        private static readonly IList<string> AttributesToIgnore = new List<string> { Entities.Artifact.AttributeNames.Identifier}; 
		
		/// <summary>
		/// Perform update of required references.
		/// </summary>
		/// <param name="entity">The entity instance that is imported.</param>
		/// <param name="entityId">The id of the referenced entity that is imported.</param>
		/// <param name="oldId">The old id of the referenced entity. This may either be the old uid or the old guid in tool specific xmi file.</param>
		/// <param name="parentEntity">Identifies the parent entity.</param>
		/// <param name="parentChildPropertyName">Property name of the reference.</param>
		/// <param name="references">The update references. This may either be the uids or the guids in tool specific xmi file.</param>
		/// <param name="xmlReader">The xml reader for the Xmi file.</param>
		/// <param name="context">The ImportContext instance.</param>
		/// <returns>Indicates whether all required references are updated or not.</returns>
		public override RequiredReferencesState UpdateRequiredReferences(Artifact entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Only NotComplete from the element importer is passed on; every other state it
			// returns becomes Complete.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity,
			                                                            parentChildPropertyName, references, xmlReader,
			                                                            elementImportMode, context) == RequiredReferencesState.NotComplete)
			{
				return RequiredReferencesState.NotComplete;
			}

			return RequiredReferencesState.Complete;
		}

		/// <inheritdoc />
		public override void UpdateAttributes(Artifact entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The element-level attributes are applied first, and Identifier is then set on top of
			// them.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            
			// The ignore list is worked out for each call because it depends on the entity's
			// persisted state and on the variant configuration.
			IList<string> ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            
			if (ExecuteAttributeMerge(Entities.Artifact.AttributeNames.Identifier, ignoredAttributes))
			{
				if (attributes.ContainsKey(Entities.Artifact.AttributeNames.Identifier))
				{
					entity.Identifier = attributes[Entities.Artifact.AttributeNames.Identifier];
				}
				else
				{
					// A missing Identifier key resets the value to an empty string instead of
					// keeping the old one, which matches the default GetAttributes puts in.
					entity.Identifier = string.Empty;
				}
			}
		}

		/// <inheritdoc />
		public override void ReadFileStreamReference(Artifact entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}
		
		/// <inheritdoc />
		public override void UpdateFileStream(Artifact entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		/// <inheritdoc />
		public override void UpdateReferences(Artifact entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		/// <inheritdoc />
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context,
		                                                  ElementImportMode parentImportMode)
		{
			// The element importer gets the first try at the child; if it finished the merge or
			// found the child deleted in the target, that state is returned unchanged.
			ChildMergeState mergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (mergeState == ChildMergeState.mergeDone || mergeState == ChildMergeState.deletedInTarget)
			{
				return mergeState;
			}
			
			// Elements outside the configured entities namespace are not handled here and are
			// reported as a failed merge.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.failedToMerge;
			}
			// An entities-namespace element with no type name is malformed and aborts the import;
			// one with a type name still ends as failedToMerge, because Artifact merges no child
			// types of its own.
			if (GetEntityTypeName(xmlReader) == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			
			return ChildMergeState.failedToMerge;
		}
		
		/// <inheritdoc />
		public override void SetParent(Artifact entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		/// <inheritdoc />
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		/// <inheritdoc />
		public override void SetUuid(Artifact entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		/// <inheritdoc />
		public override string GetUuid(Artifact entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		/// <inheritdoc />
		public override void SetOuid(Artifact entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		/// <inheritdoc />
		public override string GetOuid(Artifact entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}
		
		/// <inheritdoc />
		public override void SetCuid(Artifact entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}
		
		/// <inheritdoc />
		public override string GetCuid(Artifact entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}
		
		/// <inheritdoc />
		public override void SetIsStub(Artifact entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <inheritdoc />
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// Artifact adds no XMI child element names of its own, so the answer comes entirely
			// from the element importer.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
		    return false;
		}

		/// <inheritdoc />
		public override bool CheckForModificationsOnTarget(Artifact entity, ImportContext context,
		                                                   ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the revision recorded at the merge replication point. If that revision's
			// EntityVersion is below the current Version, the entity changed on the target since
			// then: for example, 3 against 5 gives true. If no revision is found, the result is
			// false.
			ArtifactRevision entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (entityRevision != null && entityRevision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		/// <inheritdoc />
		public override bool CheckEqualityOnAttributes(Artifact entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Uses the same ignore rule as UpdateAttributes, so an Identifier that would not be
			// written is not counted as a difference.
			var ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
			
			if (ExecuteAttributeMerge(Entities.Artifact.AttributeNames.Identifier, ignoredAttributes))
			{
				if (attributes.ContainsKey(Entities.Artifact.AttributeNames.Identifier))
				{
					if (entity.Identifier != attributes[Entities.Artifact.AttributeNames.Identifier])
					{
						return false;
					}
				}
				else
				{
					// An absent key counts as equal only to an empty Identifier; a null Identifier
					// differs from string.Empty and returns false.
					if (entity.Identifier != string.Empty)
					{
						return false;
					}
				}
			}
			// Reached only once the Identifier matched or was skipped.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}
			
			return true;
		}

		/// <inheritdoc />
		public override ComparisionState CheckEqualityOnReferences(Artifact entity, Dictionary<string, string> references, ImportContext context)
		{
			// Artifact has no references of its own, so the element importer's state is the
			// result.
			var referenceState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (referenceState != ComparisionState.Equal)
			{
				return referenceState;
			}

			return ComparisionState.Equal;
		}

		/// <inheritdoc />
		public override ComparisionState PerformPreliminaryFileStreamCheck(Artifact entity, XmlReader reader, ImportContext context)
		{
			var fileStreamSate = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (fileStreamSate != ComparisionState.Equal)
			{
				return fileStreamSate;
			}
			return ComparisionState.Equal;
		}

		/// <inheritdoc />
		public override bool CheckEqualityOnFileStreams(Artifact entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
			return true;
		}

		/// <inheritdoc />
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// Copies into a new dictionary so Identifier can be added. Dictionary.Add throws
			// ArgumentException if the element importer's result already holds the Identifier key.
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			
			foreach (var kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(kvp.Key, kvp.Value); 
			}
			
			// Identifier is always present in the result, and it is empty when the XML lacks it.
			if (xmlAttributes.ContainsKey(Entities.Artifact.AttributeNames.Identifier))
			{
				attributes.Add(Entities.Artifact.AttributeNames.Identifier, xmlAttributes[Entities.Artifact.AttributeNames.Identifier]);
			}
			else
			{
				attributes.Add(Entities.Artifact.AttributeNames.Identifier, string.Empty);
			}

			return attributes;
		}

		/// <inheritdoc />
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// Copies the element importer's references into a fresh dictionary; Artifact adds
			// none.
			Dictionary<string, string> references = new Dictionary<string, string>();
			
			foreach (var kvp in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(kvp.Key, kvp.Value); 
			}

			return references;
		}

		/// <inheritdoc />
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		/// <inheritdoc />
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <inheritdoc />
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			// Identifier values are plain strings and are returned without conversion. Other names
			// go to the element importer, and value stays as that call leaves it.
			if (attributeName == Entities.Artifact.AttributeNames.Identifier)
			{
				value = attributeValue;
				return true;
			}
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}				
			return false;
		}

		/// <inheritdoc />
		public override long GetLastRevisionId(Artifact entity, ImportContext context)
		{
			// The latest revision's ArtifactRevisionPointId is used; the base implementation
			// decides the value when the artifact has no revision.
			ArtifactRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.ArtifactRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		/// <inheritdoc />
		public override void Initialize(ImportContextBase context)
		{
			// Deleted artifacts are registered only when the import mode is not Default and
			// conflicts are resolved by merging changes.
			if (context.Configuration.ImportMode != ImportMode.Default
				&& context.Configuration.ConflictResolutionMode == ConflictResolutionMode.MergeChanges)
			{
				// Fetches revisions of artifacts deleted in the target project. Each one is
				// registered by ArtifactId and revision point id, with empty uuid, ouid and cuid
				// strings.
				var deletedArtifactRevisions = ArtifactRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var deletedRevision in deletedArtifactRevisions)
				{
					EntityRevisionImportIdentifier deletedEntityRevisionImportIdentifier =
						new EntityRevisionImportIdentifier(typeof(Artifact),
						                                   deletedRevision.ArtifactId,
						                                   string.Empty,
						                                   string.Empty,
						                                   string.Empty,
						                                   deletedRevision.ArtifactRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntityRevisionImportIdentifier);
				}
			}
		}

		/// <inheritdoc />
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (var referencePropertyName in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return referencePropertyName; 
			}
		}

		/// <inheritdoc />
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Identifier is yielded before the element importer's attribute names, so it always
			// comes first.
			yield return Entities.Artifact.AttributeNames.Identifier;
			
			foreach (var attributePropertyName in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return attributePropertyName; 
			}
		}

		/// <inheritdoc />
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (var singleChildPropertyName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return singleChildPropertyName; 
			}
		}

		/// <inheritdoc />
		public override void ResetRequiredReferences(Artifact entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		/// <inheritdoc />
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

        /// <inheritdoc />
        public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
        {
            // Outside a variant project the method returns null instead of an ignore list.
            if (!context.Configuration.IsVariantInProject)
            {
                return null;
            }
            Artifact entity = entityInstance as Artifact;
            // A non-Artifact, a transient (unsaved) entity or a null Identifier also gets null;
            // only a persisted artifact with an Identifier gets the shared list.
            if (entity == null 
                || entity.IsEntityTransient 
                || entity.Identifier == null )
            {
                return null;
            }
            return AttributesToIgnore;
        }
	}
}
