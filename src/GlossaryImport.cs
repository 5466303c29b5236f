/*
 * Imports Glossary entities from XMI by handing nearly every step to
 * context.IElementImportInstance. The class adds only a few Glossary-specific behaviours:
 * revision-based checks for changes on the target, last-revision lookup, registering target-side
 * deletions during Initialize, and matching owned GlossaryEntry children by name. Every override
 * reads its delegate and session from the ImportContext passed in, so the class keeps no state of
 * its own. The import base class drives the order of calls. Results from the delegate are passed
 * through, collapsed, or copied as each method describes.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>Represents an entity import operations for "Glossary" entity.</summary>
	public class GlossaryImport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext>
	{
        /// <inheritdoc />
		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, object entityId, string oldId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<string, string> references, System.Xml.XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode elementImportMode, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Only a Processing answer from the delegate is kept. Every other state the delegate
			// returns is reported as Complete, so the caller sees just these two outcomes.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Processing)
			{
				return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Processing;
			}
			return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Complete;
		}

		/// <inheritdoc />
		public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, System.Collections.Generic.Dictionary<string, string> attributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Attribute values are applied by the delegate alone, with no Glossary-specific
			// attribute handling here.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
		}

		/// <inheritdoc />
		public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// The file stream reference is read entirely by the delegate from the same reader
			// position.
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		/// <inheritdoc />
		public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, string fileStreamColumnName, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// The named file stream column is filled by the delegate from the reader, with no
			// extra steps here.
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		/// <inheritdoc />
		public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, string oldId, System.Collections.Generic.Dictionary<string, string> references, bool removeReferences, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// The removeReferences flag is passed through unchanged, so any clearing of references
			// is decided by the delegate.
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		/// <inheritdoc />
		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode parentImportMode)
		{
			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState state;
			// The delegate gets the first chance to merge the child; a Merged or StubProcessed
			// answer ends the method with that state.
			state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (state == Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.Merged || state == Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.StubProcessed)
				return state;

			// An element outside the configured entities namespace is not treated as an entity
			// child, so it is reported NotMerged without further checks.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.NotMerged;

			// Inside the entities namespace, a child element with no type name stops the import
			// with an ImportException rather than being skipped.
			if (GetEntityTypeName(xmlReader) == null)
				throw new ImportException("Child entity must provide a type name.");

			// Even a typed entity child gets no Glossary-specific merge, so it still comes back as
			// NotMerged.
			return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.NotMerged;
		}

		/// <inheritdoc />
		public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, object parent, string parentChildPropertyName, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// The parent link and the child property name are set by the delegate.
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

        /// <inheritdoc />
		public override bool SupportsUniqueIdentifiers(Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Whether unique identifiers are supported is decided by the delegate for the given
			// context.
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

        /// <inheritdoc />
		public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, string uuid, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// The uuid, ouid and cuid getters and setters in this group all forward to the
			// delegate with no Glossary-specific handling.
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		/// <inheritdoc />
		public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

        /// <inheritdoc />
		public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, string ouid, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		/// <inheritdoc />
		public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

        /// <inheritdoc />
		public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, string cuid, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		/// <inheritdoc />
		public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		/// <inheritdoc />
		public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, bool value, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// The stub flag is stored by the delegate; this class never reads it back.
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <inheritdoc />
		public override bool IsXmiChildElement(string localName, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// The result equals the delegate's answer; no extra local names are recognised as XMI
			// child elements here.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
				return true;

			return false;
		}

		/// <inheritdoc />
		public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the revision recorded at the merge replication point; mergeReplicationPoint
			// must be non-null because its Id is read directly.
			GlossaryRevision lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// Reports a change when the entity's version has moved past the version stored at that
			// point. For example, stored EntityVersion 3 and current Version 5 returns true. Equal
			// versions, or no revision at that point, return false.
			if (lastRevision != null && lastRevision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <inheritdoc />
		public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, System.Collections.Generic.Dictionary<string, string> attributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// The boolean comes straight from the delegate; no Glossary attributes are compared in
			// addition.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;

			return true;
		}

		/// <inheritdoc />
		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, System.Collections.Generic.Dictionary<string, string> references, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Both branches return the delegate's state, so in effect the delegate's comparison
			// result passes through unchanged.
			ComparisionState state = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (state != ComparisionState.Unequal)
                return state;

			return ComparisionState.Unequal;
		}

        /// <inheritdoc />
		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// As with references, the delegate's preliminary file stream state is returned as is,
			// whichever value it has.
			ComparisionState state = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (state != ComparisionState.Unequal)
				return state;

			return ComparisionState.Unequal;
		}

		/// <inheritdoc />
		public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, string fileStreamColumnName, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// File stream equality for the named column is decided by the delegate alone.
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;

			return true;
		}

		/// <inheritdoc />
		public override System.Collections.Generic.Dictionary<string, string> GetAttributes(System.Collections.Generic.Dictionary<string, string> xmlAttributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
            // Copies the delegate's pairs into a fresh dictionary, so the caller can change the
            // result without touching the delegate's collection. Dictionary.Add throws
            // ArgumentException if the same key is yielded twice.
            Dictionary<string, string> newAttributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> attributeNamePair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                newAttributes.Add(attributeNamePair.Key, attributeNamePair.Value);
            }
		
			return newAttributes;
		}

		/// <inheritdoc />
		public override System.Collections.Generic.Dictionary<string, string> GetReferences(System.Collections.Generic.Dictionary<string, string> xmlReferences, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
            // Same copy as GetAttributes but for references; a repeated key would make Add throw.
            Dictionary<string, string> newReferences = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> referenceNamePair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                newReferences.Add(referenceNamePair.Key, referenceNamePair.Value);
            }

			return newReferences;
		}

		/// <inheritdoc />
		public override void ReadChildEntities(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Child entities are read by the delegate for the given identifier.
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		/// <inheritdoc />
		public override void RemoveChildren(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ReplicationPointInformation replicationPoint)
		{
			// Child removal for the replication point is done by the delegate.
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <inheritdoc />
		public override bool TryGetValue(string attributeName, string attributeValue, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, out object value)
		{
			value = null;
			// The out value assigned by the delegate replaces the earlier null, and the boolean
			// mirrors the delegate's result.
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
				return true;

			return false;
		}

		/// <inheritdoc />
		public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Uses the Glossary's own revision history first, loaded through the import's
			// NHibernate session.
			GlossaryRevision revision = entity.GetLastRevision(context.NHibernateSession);
      if (revision != null)
      {
        // The id returned is the revision point id of the last revision, not the revision's own
        // id.
        return revision.GlossaryRevisionPointId;
      }

      // With no revision stored for the entity, the base class decides the id.
      return base.GetLastRevisionId(entity, context);
		}

		/// <inheritdoc />
		public override void Initialize(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context)
		{
			// Transfer imports skip this block entirely, so no deleted entities are pre-registered
			// in that mode.
			if (context.Configuration.ImportMode != ImportMode.Transfer)
			{
				// Registration happens only when conflict resolution is set to EntityTypeDefoult.
				if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.EntityTypeDefoult)
				{
					// entities deleted on the target are not seen on comparison,
					// therefore, we need to cover this side of deletion delta explicitly
					var deletedEntities = GlossaryRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
					foreach (var deletedEntity in deletedEntities)
					{
						// Each identifier carries the Glossary type, the deleted entity's id and
						// its revision point id, with empty strings in the three string slots.
						var entityImportIdentifier = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary), deletedEntity.GlossaryId, string.Empty, string.Empty, string.Empty, deletedEntity.GlossaryRevisionPointId);
						// Collected in ImportInformation before the import runs, so later
						// comparison steps can take these deletions into account.
						context.ImportInformation.AddDeletedEntity(entityImportIdentifier);
					}
				}
			}
		}
      /// <inheritdoc />
      public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // As an iterator, this method calls the delegate only when the result is enumerated,
            // and it does so again on every enumeration.
            foreach (string referenceName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return referenceName;
            }
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Attribute names are streamed lazily from the delegate in the same way.
            foreach (string attributeName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Single-child collection names are likewise yielded from the delegate on each
            // enumeration.
            foreach (string collectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return collectionName;
            }
        }

        /// <summary>Resets not required references</summary>
		/// <param name="entity">Entity that should be affected by method</param>
		/// <param name="context">Import context</param>
		public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Reset is left entirely to the delegate; nothing Glossary-specific is cleared here.
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		/// <summary>Ensures existence of all required attributes</summary>
		/// <param name="attributes">Source dictionary</param>
		/// <param name="context">Import context</param>
		public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string, string> attributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Only the base checks run; Glossary adds no required attributes of its own.
			base.EnsureAttributeExists(attributes, context);


		}

		/// <summary>
		/// Identifies a child node in the XML file that is read to an existing child node in the destination.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="parentIdentifier">The parent identifier.</param>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="collectionName">Name of the collection.</param>
		/// <param name="childEntityType">Type of the child entity.</param>
		/// <param name="childCollection">The child collection.</param>
		/// <returns>The new child identifier if matching child is found in the collection, null otherwise.</returns>
		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportIdentifier MergeByDevianceEntityIdentifier(
			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context,
			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentIdentifier,
			XmlReader xmlReader,
			string collectionName, string childEntityType,
			IEnumerable<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportIdentifier> childCollection)
		{
			// Without a reader or a candidate collection there is nothing to compare, so no match
			// is returned.
			if (xmlReader == null || childCollection == null)
				return null;

			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportIdentifier deviantChildId = null;

			// Matching by deviance identifier is done only for the OwnedElements collection; any
			// other collection returns null.
			if (collectionName == "OwnedElements")
			{
				// Reads the Name attribute from the current element, which is null if the
				// attribute is absent.
				string xmiName = xmlReader.GetAttribute("Name");
				// Only GlossaryEntry children with a non-blank name are matched, since a blank
				// name would give no usable key.
				if (childEntityType == "GlossaryEntry" && !string.IsNullOrWhiteSpace(xmiName))
				{
					// Takes the first child whose DevianceEntityIdentifier equals the name using
					// ordinal, case-sensitive string comparison. For example, Name "Term" matches
					// a child with identifier "Term" but not one with "term".
					deviantChildId = childCollection.FirstOrDefault(childId => childId.DevianceEntityIdentifier == xmiName);
				}
			}
			// Null means no existing child matched, so the element is not tied to an existing
			// child.
			return deviantChildId;
		}

	}
}
