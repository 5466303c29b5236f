/*
 * Imports FromCodeReference entities from XML. Such an entity carries no attributes, at most one
 * reference named "Element", and a parent ICode. GetReferences reduces the raw XML references to
 * "Element". UpdateRequiredReferences resolves that old id through the IElement importer; if the
 * element has no imported counterpart yet, it registers the entity with the context as a dependent
 * and reports missing imports. CheckEqualityOnReferences compares the same reference without
 * changing anything. CheckForModificationsOnTarget and GetLastRevisionId read revision history
 * through the context's NHibernate session, and Initialize records deleted revisions for the
 * target project.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Auto generated class to export and import FromCodeReference.<br />
	/// ImportName of entity FromCodeReference: <c>Entities/FromCodeReference</c><br />
	/// Full entity name: <c>de.ixtevo.objectif.Entities.FromCodeReference</c>
	/// </summary>
	public class FromCodeReferenceImport : EntityImportBase<global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference, ImportContext>
	{
		/// <inheritdoc />
		public override RequiredReferencesState UpdateRequiredReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// element stays null when the XML has no "Element" key, so the assignment below then
			// clears any Element the entity already had.
			global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element = null;
			if (references.ContainsKey("Element"))
			{
				var element_oldId = references["Element"];
				// When the base-class validity check rejects the reference, the method reports
				// Resolved and returns before the assignment below, so the entity keeps its
				// current Element value.
				if (!CheckReferenceIsValid(entity, entityId, oldId, element_oldId, parentEntity, references, context))
				{
					return RequiredReferencesState.Resolved;
				}
				// Maps the old id from the XML to the entity already imported for it; a null
				// result means no element with that old id has been imported at this point.
				element = context.IElementImportInstance.QueryNewEntityForOldId(element_oldId, context);
				if (element == null)
				{
					// Passes the context the pending element id, this entity's old id, its parent,
					// child property, import mode and reader. The entity's Element is left
					// untouched and the caller learns that dependent imports are missing.
					context.AddDependentUnsavedEntity(element_oldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.DependendImportsMissing;
				}
				else
				{
					// After a successful lookup, any dependency record left for this pair of ids
					// by an earlier unresolved attempt is removed from the context.
					context.RemoveDependentUnsavedEntityIfExists(element_oldId, oldId, parentEntity, xmlReader);
				}
			}
			entity.Element = element;
			return RequiredReferencesState.Resolved;
		}

		/// <inheritdoc />
		public override void UpdateAttributes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, Dictionary<string, string> attributes, ImportContext context)
		{

			// This entity needs no attributes import
		}

		/// <inheritdoc />
		public override void ReadFileStreamReference(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, System.Xml.XmlReader reader, ImportContext context)
		{
		}

		/// <inheritdoc />
		public override void UpdateFileStream(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
		}

		/// <inheritdoc />
		public override void UpdateReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		/// <inheritdoc />
		public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Child elements outside the configured entities namespace are reported as Handled
			// without being read.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Handled;
			}

			// A child in the entities namespace must name its type or the import fails with
			// ImportException. A named child is still only reported Handled, because this type has
			// no XMI child elements.
			string entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			return ChildMergeState.Handled;
		}

		/// <inheritdoc />
		public override void SetParent(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// Code is assigned only when the parent is an ICode and the child property is
			// "FromCodeReferences"; any other combination leaves Code unchanged.
			if (parent is global::Ixtevo.Objectif.Components.EntityComponent.Entities.ICode code && parentChildPropertyName == "FromCodeReferences")
			{
				entity.Code = code;
			}
		}

		/// <inheritdoc />
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		/// <inheritdoc />
		public override void SetUuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws FormatException for text that is not a GUID. GetUuid
			// formats the value back with XmlConvert.ToString, so the pair round-trips.
			entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
		}

		/// <inheritdoc />
		public override string GetUuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, ImportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Uuid);
		}

		/// <inheritdoc />
		public override void SetOuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, string ouid, ImportContext context)
		{
			// Same GUID parsing and FormatException behaviour as SetUuid, applied to Ouid.
			entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
		}

		/// <inheritdoc />
		public override string GetOuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, ImportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Ouid);
		}

		/// <inheritdoc />
		public override void SetCuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, string cuid, ImportContext context)
		{
			// Same GUID parsing as SetUuid, applied to Cuid.
			entity.Cuid = System.Xml.XmlConvert.ToGuid(cuid);
		}

		/// <inheritdoc />
		public override string GetCuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, ImportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Cuid);
		}

		/// <inheritdoc />
		public override void SetIsStub(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <inheritdoc />
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// The switch has no cases, so every local name is rejected as an XMI child element of
			// this type.
			switch(localName)
			{
			}
			return false;
		}

		/// <inheritdoc />
		public override bool CheckForModificationsOnTarget(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The target counts as modified only if a revision exists for the merge replication
			// point and its EntityVersion is below the current Version. For example, revision
			// version 3 against entity version 5 gives true, while a missing revision gives false.
			global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FromCodeReferenceRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <inheritdoc />
		public override bool CheckEqualityOnAttributes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
		{

			// This entitity needs no attribute import
			return true;
		}

		/// <inheritdoc />
		public override ComparisionState CheckEqualityOnReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, System.Collections.Generic.Dictionary<string, string> references, ImportContext context)
		{
			// Modified when the XML names an Element that the entity lacks, when the entity has
			// one the XML does not name, or when their Ids differ. MissingDependency when the
			// named element is not imported yet; Identical otherwise. A present key with a null
			// value skips the lookup, so the result is Identical while the entity has an Element.
			if (references.ContainsKey("Element"))
			{
				if (entity.Element == null)
				{
					return ComparisionState.Modified;
				}
				string foundEntity_oldId = references["Element"];
				if (foundEntity_oldId != null)
				{
					global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement foundEntity = context.IElementImportInstance.QueryNewEntityForOldId(foundEntity_oldId, context);
					if (foundEntity == null)
					{
						return ComparisionState.MissingDependency;
					}
					// Compares by database Id rather than by object instance.
					if (entity.Element.Id != foundEntity.Id)
					{
						return ComparisionState.Modified;
					}
				}
			}
			else if (entity.Element != null)
			{
				return ComparisionState.Modified;
			}
			return ComparisionState.Identical;
		}

		/// <inheritdoc />
		public override ComparisionState PerformPreliminaryFileStreamCheck(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, System.Xml.XmlReader reader, ImportContext context)
		{
			// This type has no file streams, so the preliminary check always reports Identical.
			return ComparisionState.Identical;
		}

		/// <inheritdoc />
		public override bool CheckEqualityOnFileStreams(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <inheritdoc />
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{

			// FromCodeReference has no attributes, so any XML attributes are dropped and an empty
			// dictionary is returned.
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			return attributes;
		}

		/// <inheritdoc />
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// Only the "Element" key is copied and all other reference keys are dropped. That key
			// is the only one UpdateRequiredReferences and CheckEqualityOnReferences look at.
			Dictionary<string, string> referenceList = new Dictionary<string, string>();
			if (xmlReferences.ContainsKey("Element"))
			{
				referenceList.Add("Element", xmlReferences["Element"]);
			}
			return referenceList;
		}

		/// <inheritdoc />
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		/// <inheritdoc />
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		/// <inheritdoc />
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// With no attributes defined, the empty switch makes every name return false with
			// value left null.
			value = null;

			switch (attributeName)
			{
			}
			return false;
		}

		/// <inheritdoc />
		public override long GetLastRevisionId(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, ImportContext context)
		{
			// Returns the revision point id of the entity's latest revision, or defers to the base
			// class when the entity has no revision.
			global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FromCodeReferenceRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.FromCodeReferenceRevisionPointId;
			}
			else
			{
				return base.GetLastRevisionId(entity, context);
			}
		}

		/// <inheritdoc />
		public override void Initialize(ImportContextBase context)
		{
			// Runs only outside Diff mode and only when ConflictResolutionMode is None. Each
			// deleted FromCodeReference revision in the target project is added to
			// ImportInformation under its entity id and revision point id, with the three string
			// arguments left empty.
			if (context.Configuration.ImportMode != ImportMode.Diff)
			{
				if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
				{
					IList<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FromCodeReferenceRevision> deletedEntities = global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FromCodeReferenceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
					foreach (global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FromCodeReferenceRevision entityRevision in deletedEntities)
					{
						EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference), entityRevision.FromCodeReferenceId, String.Empty, String.Empty, String.Empty, entityRevision.FromCodeReferenceRevisionPointId);
						context.ImportInformation.AddDeletedEntity(identifier);
					}
				}
			}
		}

		/// <inheritdoc />
		public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// "Element" is the only reference name, matching the single key that GetReferences
			// keeps.
			yield return "Element";
		}

		/// <inheritdoc />
		public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// No attribute names, matching the empty dictionary from GetAttributes.
			return new List<string>();
		}

		/// <inheritdoc />
		public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		/// <inheritdoc />
		public override void ResetRequiredReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, ImportContext context)
		{
			// Clears Element, the only reference this type resolves in UpdateRequiredReferences.
			entity.Element = null;
		}

		/// <inheritdoc />
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds nothing and defers entirely to the base-class check.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
#pragma warning restore 1591
