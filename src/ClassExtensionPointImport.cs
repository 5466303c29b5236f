/*
 * Imports ClassExtensionPoint entities from an XML stream. Most overrides first hand the entity to
 * context.IElementImportInstance, which does the shared element work. They then add the two parts
 * specific to this type: the "Note" attribute and the "Constraints" child collection. Conflict
 * handling reads revisions through the NHibernate session: Initialize records deleted revisions,
 * CheckForModificationsOnTarget compares a revision's version with the entity's version, and
 * GetLastRevisionId reports the latest revision point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using NHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ClassExtensionPointImport : EntityImportBase<ClassExtensionPoint, ImportContext>
	{
		/// <summary>
		/// Only the element instance's result decides the outcome: Unresolved passes through, and
		/// every other state it returns becomes Resolved, since this type adds no required
		/// references of its own.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(ClassExtensionPoint entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unresolved)
				return RequiredReferencesState.Unresolved;

			return RequiredReferencesState.Resolved;
		}

		public override void UpdateAttributes(ClassExtensionPoint entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Element attributes are applied before Note, so the Note handling below has the final
			// say over that property.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

			IList<string> attributeNamesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

			// When Note is merged but missing from the incoming attributes, the property is set to
			// null rather than left as it was, so an import without Note erases an existing note.
			if (ExecuteAttributeMerge("Note", attributeNamesToIgnore))
			{
				if (attributes.ContainsKey("Note"))
				{
					entity.Note = attributes["Note"];
				}
				else
				{
					entity.Note = null;
				}
			}
		}

		public override void ReadFileStreamReference(ClassExtensionPoint entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(ClassExtensionPoint entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(ClassExtensionPoint entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The element instance handles the child first; a Merged or Stub result ends
			// processing here, and any other result falls through to the Constraints handling
			// below.
			var processChildElementResult = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (processChildElementResult == ChildMergeState.Merged || processChildElementResult == ChildMergeState.Stub)
				return processChildElementResult;


			// Children from another namespace are skipped rather than treated as errors.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.Skipped;

			string entityTypeName = GetEntityTypeName(xmlReader);
			// A missing type name in the entities namespace throws, so a malformed child aborts
			// the merge instead of being skipped silently.
			if (entityTypeName == null)
				throw new ImportException("Child entity must provide a type name.");

			EntityImportIdentifier childEntityIdentifier = null;
			if (xmlReader.LocalName == "Constraints")
			{
				// MergeChildCollection may set childEntityIdentifier through the ref argument; in
				// Reset mode it is not called, so MergeOrCreateEntity receives null for it.
				if (context.Configuration.ImportMode != ImportMode.Reset)
				{
					MergeChildCollection(xmlReader, entityIdentifier, "Constraints", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityIdentifier);
				}
				return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "Constraints", childEntityIdentifier, context, parentImportMode);
			}

			// Any other child name in the entities namespace is skipped.
			return ChildMergeState.Skipped;
		}

		public override void SetParent(ClassExtensionPoint entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(ClassExtensionPoint entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(ClassExtensionPoint entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(ClassExtensionPoint entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(ClassExtensionPoint entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(ClassExtensionPoint entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(ClassExtensionPoint entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(ClassExtensionPoint entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// This must accept the same names that MergeChildElement handles, so "Constraints" is
			// added to whatever the element instance recognises.
			bool isXmiChildElement = context.IElementImportInstance.IsXmiChildElement(localName, context);

			if (isXmiChildElement)
				return true;

			bool classExtensionPointReturns = false;

			if (localName == "Constraints")
			{
				classExtensionPointReturns = true;
			}

			return classExtensionPointReturns;
		}

		public override bool CheckForModificationsOnTarget(ClassExtensionPoint entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The revision is the one stored for the merge replication point; it is null if the
			// entity has no revision there.
			var classExtensionPointRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

			// A lower stored version means the target changed after that point: a revision with
			// EntityVersion 3 and an entity at Version 5 gives true, while equal versions or no
			// revision give false.
			if (classExtensionPointRevision != null && classExtensionPointRevision.EntityVersion < entity.Version)
				return true;

			return false;
		}

		public override bool CheckEqualityOnAttributes(ClassExtensionPoint entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributeNamesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			
			// Mirrors UpdateAttributes: an absent Note counts as equal only when the entity's Note
			// is null, and a present one must match by string value.
			if (ExecuteAttributeMerge("Note", attributeNamesToIgnore))
			{
				if (attributes.ContainsKey("Note"))
				{
					if (entity.Note != attributes["Note"])
						return false;
				}
				else
				{
					if (entity.Note != null)
						return false;
				}
			}

			// call interfaces own compare attributes
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(ClassExtensionPoint entity, Dictionary<string, string> references, ImportContext context)
		{
			// Any state other than Equal from the element instance is returned unchanged; this
			// type adds no references to compare.
			ComparisionState referencesEquity = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (referencesEquity != ComparisionState.Equal)
				return referencesEquity;

			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(ClassExtensionPoint entity, XmlReader reader, ImportContext context)
		{
			// The file stream check is entirely the element instance's; a non-Equal state passes
			// straight through.
			ComparisionState preliminaryFileStreamCheckState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (preliminaryFileStreamCheckState != ComparisionState.Equal)
				return preliminaryFileStreamCheckState;

			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(ClassExtensionPoint entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			// Only the element instance's file stream comparison counts here.
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;

			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// A new dictionary is built so that the element instance's result is copied and not
			// changed in place.
			Dictionary<string, string> attributes = new Dictionary<string, string>();

			foreach (var kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(kvp.Key, kvp.Value);
			}

			// The element instance's attributes must not already contain Note, because
			// Dictionary.Add throws on a duplicate key.
			if (xmlAttributes.ContainsKey("Note"))
			{
				attributes.Add("Note", xmlAttributes["Note"]);
			}
			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();

			// All reference names come from the element instance; this type contributes none.
			foreach (var kvp in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(kvp.Key, kvp.Value);
			}

			return references;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// Element children are read first, then the Constraints collection is recorded for the
			// same parent identifier.
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);

			ReadConstraintsChild(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			// Removal runs in the reverse order of ReadChildEntities: Constraints first, then the
			// element instance's children.
			RemoveChildrenFromCollection("Constraints", entityIdentifier, context, replicationPoint);

			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// The out value is null unless one of the branches below sets it.
			value = null;
			if (attributeName == "Note")
			{
				// Note is a plain string, so the attribute text is returned with no conversion.
				value = attributeValue;
				return true;
			}
			else if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
		}

		public override long GetLastRevisionId(ClassExtensionPoint entity, ImportContext context)
		{
			// The latest revision's revision point id is used when one exists; with no revision,
			// the base class supplies the value.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
				return lastRevision.ClassExtensionPointRevisionPointId;

			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are collected only outside Reset mode and only when conflicts are
			// resolved by asking; otherwise Initialize does nothing.
			if (context.Configuration.ImportMode != ImportMode.Reset)
			{
				if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Ask)
				{
					var deletedEntities = ClassExtensionPointRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
					foreach (var deletedEntity in deletedEntities)
					{
						// Each deleted revision becomes an identifier with empty uuid, ouid and
						// cuid strings, keyed by entity id and revision point id.
						var entityImportIdentifier = new EntityRevisionImportIdentifier(typeof(ClassExtensionPoint), deletedEntity.ClassExtensionPointId, string.Empty, string.Empty, string.Empty, deletedEntity.ClassExtensionPointRevisionPointId);
						context.ImportInformation.AddDeletedEntity(entityImportIdentifier);
					}
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (string referenceName in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Note is yielded before the element instance's names; since this is an iterator, the
			// element instance is queried only when the caller enumerates past it.
			yield return "Note";
			foreach (string attributeName in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return attributeName;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (string collectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return collectionName;
			}
		}

		public override void ResetRequiredReferences(ClassExtensionPoint entity, ImportContext context)
		{
			// Resetting required references is left entirely to the element instance, since this
			// type adds none of its own.
			context.IElementImportInstance.ResetRequiredReferences(entity, context);		
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Only the base class checks the attributes; nothing is added for Note.
			base.EnsureAttributeExists(attributes, context);
		}

		private void ReadConstraintsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// The parent is reloaded by id so that its current Constraints collection is read.
			ClassExtensionPoint entity = EntityManager.Load<ClassExtensionPoint>(entityIdentifier.Id, context);
			
			// The predicate accepts every element, so every constraint in the collection is
			// recorded.
			var childEntityInstances = entity.Constraints.Where(childEntityInstance => true);
			foreach (var childEntityInstance in childEntityInstances)
				context.ImportInformation.AddChildEntity(entityIdentifier, "Constraints", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ClassExtensionPointConstraintImportInstance.GetUuid(childEntityInstance, context), context.ClassExtensionPointConstraintImportInstance.GetOuid(childEntityInstance, context), context.ClassExtensionPointConstraintImportInstance.GetCuid(childEntityInstance, context), context.ClassExtensionPointConstraintImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));

		}
	}
}
