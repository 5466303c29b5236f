/*
 * Imports StereotypeDescriptionTemplate entities from XMI and compares them with existing target
 * entities during merges. DescriptionDocumentTemplate is the only reference. GetReferences
 * extracts it, and UpdateRequiredReferences resolves it through the document template importer's
 * old-to-new id mapping, deferring the entity when that template is not imported yet.
 * CheckEqualityOnReferences compares the reference with the target's current template. The entity
 * has no attributes, file streams or children, so those hooks do nothing or report equality.
 * Revision lookups support change detection and the recording of deleted entities.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class StereotypeDescriptionTemplateImport : EntityImportBase<StereotypeDescriptionTemplate, ImportContext>
	{
		///<inheritdoc />
		public override RequiredReferencesState UpdateRequiredReferences(StereotypeDescriptionTemplate entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Stays null when the references have no DescriptionDocumentTemplate key, so the
			// assignment after the block clears any template the entity already had.
			DocumentTemplate descriptionDocumentTemplate = null;

			if (references.ContainsKey("DescriptionDocumentTemplate"))
			{
				var referenceOid = references["DescriptionDocumentTemplate"];
				var validReference = CheckReferenceIsValid(entity, entityId, oldId, referenceOid, parentEntity, references, context);
				// If CheckReferenceIsValid rejects the reference, the method returns Ok without
				// touching entity.DescriptionDocumentTemplate, so the existing template is kept.
				if (!validReference) return RequiredReferencesState.Ok;

				// Maps the old id from the XMI data to the template created for it in this import;
				// null means that template has not been imported yet.
				descriptionDocumentTemplate = context.DocumentTemplateImportInstance.QueryNewEntityForOldId(referenceOid, context);

				if (descriptionDocumentTemplate == null)
				{
					// The entity is registered as waiting on referenceOid, together with its
					// parent, import mode and reader, and Add is returned instead of Ok, leaving
					// the template field unchanged.
					context.AddDependentUnsavedEntity(referenceOid, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.Add;
				}

				// Once the template resolves, any earlier deferral of this entity on that template
				// is removed, so it does not stay registered.
				context.RemoveDependentUnsavedEntityIfExists(referenceOid, oldId, parentEntity, xmlReader);
			}
			entity.DescriptionDocumentTemplate = descriptionDocumentTemplate;

			return RequiredReferencesState.Ok;
		}

		///<inheritdoc />
		public override void UpdateAttributes(StereotypeDescriptionTemplate entity, Dictionary<string, string> attributes, ImportContext context)
		{
		}

		///<inheritdoc />
		public override void ReadFileStreamReference(StereotypeDescriptionTemplate entity, XmlReader reader, ImportContext context)
		{
		}

		///<inheritdoc />
		public override void UpdateFileStream(StereotypeDescriptionTemplate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		///<inheritdoc />
		public override void UpdateReferences(StereotypeDescriptionTemplate entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}


		///<inheritdoc />
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				// Unknown children are skipped
				return ChildMergeState.Skip;
			}

			// A child in the entities namespace must name a type or import fails; a named child is
			// still skipped, because this entity merges no child types.
			var entityType = GetEntityTypeName(xmlReader);

			if (entityType == null)
			{
				throw new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException("Child entity must provide a type name.");
			}


			return ChildMergeState.Skip;
		}

		///<inheritdoc />
		public override void SetParent(StereotypeDescriptionTemplate entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// The parent link is set only for a StereotypeSettings parent through
			// DescriptionTemplates; any other parent or property name is ignored without error.
			if (parent is StereotypeSettings && parentChildPropertyName == "DescriptionTemplates")
			{
				entity.StereotypeSettings = (StereotypeSettings)parent;
			}
		}

		///<inheritdoc />
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		///<inheritdoc />
		public override void SetUuid(StereotypeDescriptionTemplate entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws on text that is not a Guid, and no fallback applies; Ouid
			// and Cuid are handled the same way below.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		///<inheritdoc />
		public override string GetUuid(StereotypeDescriptionTemplate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		///<inheritdoc />
		public override void SetOuid(StereotypeDescriptionTemplate entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		///<inheritdoc />
		public override string GetOuid(StereotypeDescriptionTemplate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		///<inheritdoc />
		public override void SetCuid(StereotypeDescriptionTemplate entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		///<inheritdoc />
		public override string GetCuid(StereotypeDescriptionTemplate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		///<inheritdoc />
		public override void SetIsStub(StereotypeDescriptionTemplate entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		///<inheritdoc />
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// Returns false for every name, which is consistent with the entity having no child
			// collections.
			return false;
		}


		///<inheritdoc />
		public override bool CheckForModificationsOnTarget(StereotypeDescriptionTemplate entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Finds the revision recorded at the merge replication point. The target counts as
			// modified only if that revision exists and the current Version is higher, for example
			// EntityVersion 3 against Version 5 gives true, while 5 against 5 gives false. If no
			// revision exists at that point, the result is false.
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);


			if ((revision != null && revision.EntityVersion < entity.Version))
			{
				return true;
			}

			return false;
		}

		///<inheritdoc />
		public override bool CheckEqualityOnAttributes(StereotypeDescriptionTemplate entity, Dictionary<string, string> attributes, ImportContext context)
		{
			return true;
		}

		///<inheritdoc />
		public override ComparisionState CheckEqualityOnReferences(StereotypeDescriptionTemplate entity, Dictionary<string, string> references, ImportContext context)
		{
			// Cases: the file has the reference but the target has none gives NotEqual; the
			// template is not imported yet gives NewReferencesToAdd; different Ids give NotEqual;
			// the target has a template but the file has no reference gives NotEqual.
			if (references.ContainsKey("DescriptionDocumentTemplate"))
			{
				if (entity.DescriptionDocumentTemplate == null)
				{
					return ComparisionState.NotEqual;
				}

				var referenceOid = references["DescriptionDocumentTemplate"];
				if (referenceOid != null)
				{
					var descriptionDocumentTemplate = context.DocumentTemplateImportInstance.QueryNewEntityForOldId(referenceOid, context);
					if (descriptionDocumentTemplate == null)
					{
						return ComparisionState.NewReferencesToAdd;
					}

					if (entity.DescriptionDocumentTemplate.Id != descriptionDocumentTemplate.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.DescriptionDocumentTemplate != null)
			{
				return ComparisionState.NotEqual;
			}

			return ComparisionState.Equal;
		}

		///<inheritdoc />
		public override ComparisionState PerformPreliminaryFileStreamCheck(StereotypeDescriptionTemplate entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		///<inheritdoc />
		public override bool CheckEqualityOnFileStreams(StereotypeDescriptionTemplate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		///<inheritdoc />
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// Always empty, because the entity has no imported attributes;
			// CheckEqualityOnAttributes likewise always returns true.
			return new Dictionary<string, string>();
		}

		///<inheritdoc />
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// Only the DescriptionDocumentTemplate key is copied; other XML references are
			// dropped, and a missing key gives an empty dictionary.
			var references = new Dictionary<string, string>();

			if (xmlReferences.ContainsKey("DescriptionDocumentTemplate"))
			{
				references.Add("DescriptionDocumentTemplate", xmlReferences["DescriptionDocumentTemplate"]);
			}

			return references;
		}

		///<inheritdoc />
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
			// No attribute values are parsed for this type, so every name reports as not handled
			// and the out value is null.
			value = null;
			return false;
		}

		/// <inheritdoc />
		public override long GetLastRevisionId(StereotypeDescriptionTemplate entity, ImportContext context)
		{
			// Uses the revision point id of the template's latest revision, and defers to the base
			// class when the template has no revision.
			StereotypeDescriptionTemplateRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.StereotypeDescriptionTemplateRevisionPointId;
			}
			else
			{
				return base.GetLastRevisionId(entity, context);
			}
		}

		/// <summary>
		/// Import initialization function for stereotype description templates.
		/// </summary>
		/// <param name="context">the import context</param>
		public override void Initialize(ImportContextBase context)
		{
			// Adding information for deleted entities
			if (context.Configuration.ImportMode != ImportMode.Copy && context.Configuration.ConflictResolutionMode != ConflictResolutionMode.TargetChanges)
			{
				// Deleted-entity data is gathered only outside Copy mode and when the conflict
				// mode is not TargetChanges.
				var deletedRevisions = StereotypeDescriptionTemplateRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

				foreach (var revision in deletedRevisions)
				{
					// Each deleted revision is recorded with its template id and revision point;
					// the three unique-id strings are left empty.
					var identifier = new EntityRevisionImportIdentifier(typeof(StereotypeDescriptionTemplate), revision.StereotypeDescriptionTemplateId, string.Empty, string.Empty, string.Empty, revision.StereotypeDescriptionTemplateRevisionPointId);
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		/// <summary>
		/// Gets a list of the names of the reference properties
		/// </summary>
		/// <param name="context">the import context</param>
		/// <returns>a list of reference names</returns>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// The single name here matches the key read by GetReferences, UpdateRequiredReferences
			// and CheckEqualityOnReferences.
			yield return "DescriptionDocumentTemplate";
		}

		/// <summary>
		/// Gets a list of the names of the attribute properties
		/// </summary>
		/// <param name="context">the import context</param>
		/// <returns>a list of attribute names</returns>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			return new List<string>();
		}

		/// <summary>
		/// Gets a list of the names of the single child properties
		/// </summary>
		/// <param name="context">the import context</param>
		/// <returns>a list of child names</returns>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		/// <inheritdoc />
		public override void ResetRequiredReferences(StereotypeDescriptionTemplate entity, ImportContext context)
		{
			// Undoes what UpdateRequiredReferences assigns; the template is the entity's only
			// required reference.
			entity.DescriptionDocumentTemplate = null;
		}

		/// <inheritdoc />
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds no checks beyond those of the base class.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
