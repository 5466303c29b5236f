/*
 * Exports StereotypeDescriptionTemplate entities to XMI and imports StereotypeSettings entities
 * from XMI, through overrides that the generic export and import base classes call. On export the
 * template writes only its DescriptionDocumentTemplate reference. When dependencies are marked, it
 * pulls in its owning StereotypeSettings and that document template and registers itself as a
 * "DescriptionTemplates" child of the owner. On import the Color attribute and StereoType
 * reference are mapped onto a StereotypeSettings and compared with the stored entity during
 * merges. "DescriptionTemplates" child elements go to the shared merge logic, and deleted settings
 * are reported from revision history at initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Linq.Expressions;

using NHibernate;
using NHibernate.Util;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Exporter for one template entity; most XMI sections are empty overrides because the
	/// template's only exported data is its document template reference plus its identity and
	/// revision values.
	/// </summary>
	public class StereotypeDescriptionTemplateExport : EntityExportBase<EntityComponent.Entities.StereotypeDescriptionTemplate, ExportContext>
	{
		public override void WriteXmiValueAttributes(EntityComponent.Entities.StereotypeDescriptionTemplate entity, XmlWriter writer, ExportContext context)
		{
		}
		public override void WriteXmiReferenceAttributes(EntityComponent.Entities.StereotypeDescriptionTemplate entity, XmlWriter writer, ExportContext context)
		{
			// The XMI id is obtained from the document template exporter held on the context, so
			// the written attribute matches the id that exporter uses for the same template.
			writer.WriteAttributeString("DescriptionDocumentTemplate", context.DocumentTemplateExportInstance.GetXmiId(entity.DescriptionDocumentTemplate, context));
		}
		/// <summary>
		/// The template has no file streams and no nested object elements, so these three overrides
		/// write nothing.
		/// </summary>
		public override void WriteFileStreamReferences(EntityComponent.Entities.StereotypeDescriptionTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
		public override void WriteFileStreams(EntityComponent.Entities.StereotypeDescriptionTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
		public override void WriteXmiObjectElements(EntityComponent.Entities.StereotypeDescriptionTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
		/// <summary>
		/// The child is registered under "DescriptionTemplates", the same name the
		/// StereotypeSettings importer's MergeChildElement, IsXmiChildElement and RemoveChildren
		/// use to find these children again.
		/// </summary>
		public override void MarkDependencies(EntityComponent.Entities.StereotypeDescriptionTemplate entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			var parentStereotypeSettingsIdentifier = GetParentStereotypeSettingsIdentifier(entity, context);
			// The parent is always flagged, even when the template has no StereotypeSettings; the
			// identifier fetched above is then null and the parent's exporter lookup and child
			// registration below are skipped.
			entityIdentifier.HasParent = true;
			if (parentStereotypeSettingsIdentifier != null)
			{
				// The exporter is chosen by the runtime type stored in the identifier, and the
				// parent is marked before the child link is added.
				context.GetExporterInstance(parentStereotypeSettingsIdentifier.Type).MarkForExport(parentStereotypeSettingsIdentifier, context);
				base.AddMarkedChildEntity(parentStereotypeSettingsIdentifier, "DescriptionTemplates", entityIdentifier, context);
			}
			// The document template is only marked for export, not registered as a child, because
			// it is a plain association rather than an owner.
			var associatedDescriptionDocumentTemplateIdentifier = GetAssociatedDescriptionDocumentTemplateIdentifier(entity, context);
			if (associatedDescriptionDocumentTemplateIdentifier != null)
				context.GetExporterInstance(associatedDescriptionDocumentTemplateIdentifier.Type).MarkForExport(associatedDescriptionDocumentTemplateIdentifier, context);
		}
		public override void MarkChildren(EntityComponent.Entities.StereotypeDescriptionTemplate entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}
		/// <summary>
		/// The uuid, ouid and cuid values are turned into strings with XmlConvert, so they are
		/// written in XML's culture-invariant form.
		/// </summary>
		public override string GetUuid(EntityComponent.Entities.StereotypeDescriptionTemplate entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		/// <summary>
		/// Returns null when the template has no owning StereotypeSettings; otherwise it pairs the
		/// owner's runtime type with the id EntityManager reports for it.
		/// </summary>
		private static EntityIdentifier GetParentStereotypeSettingsIdentifier(EntityComponent.Entities.StereotypeDescriptionTemplate entity, ExportContext context)
		{
			var parentEntityInstance = entity.StereotypeSettings;
			if (parentEntityInstance != null)
			{
				return new EntityIdentifier(parentEntityInstance.GetType(), EntityManager.GetIdentifier(parentEntityInstance, context));
			}

			return null;
		}
		public override string GetOuid(EntityComponent.Entities.StereotypeDescriptionTemplate entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		/// <summary>
		/// Same pattern as the parent lookup: null when no document template is assigned, else an
		/// identifier built from its runtime type and EntityManager id.
		/// </summary>
		private EntityIdentifier GetAssociatedDescriptionDocumentTemplateIdentifier(EntityComponent.Entities.StereotypeDescriptionTemplate entity, ExportContext context)
		{
			var associatedEntityInstance = entity.DescriptionDocumentTemplate;
			if (associatedEntityInstance == null)
			{
				return null;
			}
			return new EntityIdentifier(associatedEntityInstance.GetType(), EntityManager.GetIdentifier(associatedEntityInstance, context));
		}
		public override string GetCuid(EntityComponent.Entities.StereotypeDescriptionTemplate entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		public override long GetLastRevisionId(EntityComponent.Entities.StereotypeDescriptionTemplate entity, ExportContext context)
		{
			// The latest revision is read through the context's NHibernate session; with no
			// revision recorded the method returns -1 instead of a revision point id.
			var rev = StereotypeDescriptionTemplateRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			return (rev != null) ? rev.StereotypeDescriptionTemplateRevisionPointId : -1;
		}
	}
	/// <summary>
	/// Importer for StereotypeSettings; it maps one attribute (Color), one reference (StereoType)
	/// and one child collection (DescriptionTemplates).
	/// </summary>
	public class StereotypeSettingsImport : EntityImportBase<EntityComponent.Entities.StereotypeSettings, ImportContext>
	{
		/// <summary>
		/// Resolves the StereoType reference from its old XMI id. If the referenced stereotype is
		/// not imported yet, the settings are queued as a dependent unsaved entity and Unresolved
		/// is returned. Once it resolves, any earlier queue entry is removed and the new entity is
		/// assigned.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(EntityComponent.Entities.StereotypeSettings entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			EntityComponent.Entities.IStereoType stereoTypeNewEntity = null;
			if (references.ContainsKey("StereoType"))
			{
				var stereoTypeOldId = references["StereoType"];  
				// When the reference fails validation the method returns Solved at once, leaving
				// entity.StereoType as it was.
				if (!CheckReferenceIsValid(entity, entityId, oldId, stereoTypeOldId, parentEntity, references, context))
					return RequiredReferencesState.Solved;
				stereoTypeNewEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeOldId, context);
				if (stereoTypeNewEntity == null)
				{
					context.AddDependentUnsavedEntity(stereoTypeOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.Unresolved;
				}
				context.RemoveDependentUnsavedEntityIfExists(stereoTypeOldId, oldId, parentEntity, xmlReader);
			}
			// Reached with null when the references carry no StereoType key, which clears any
			// existing stereotype.
			entity.StereoType = stereoTypeNewEntity;
			return RequiredReferencesState.Solved;
		}
		/// <summary>
		/// Color is only touched when it is not on the ignore list; a missing attribute sets Color
		/// to null, and "255" becomes 255L. XmlConvert.ToInt64 throws on text that is not an
		/// integer or is out of Int64 range.
		/// </summary>
		public override void UpdateAttributes(EntityComponent.Entities.StereotypeSettings entity, Dictionary<string, string> attributes, ImportContext context)
		{
			var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("Color", attributesToIgnore))
			{
				if (attributes.ContainsKey("Color"))
					entity.Color = XmlConvert.ToInt64(attributes["Color"]);
				else
					entity.Color = null;
			}
		}
		public override void ReadFileStreamReference(EntityComponent.Entities.StereotypeSettings entity, XmlReader reader, ImportContext context)
		{
		}
		public override void UpdateFileStream(EntityComponent.Entities.StereotypeSettings entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}
		public override void UpdateReferences(EntityComponent.Entities.StereotypeSettings entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}
		/// <summary>
		/// Elements outside the configured entities namespace are left to other handlers. A child
		/// element without a type name raises ImportException. Outside CreateEntities mode an
		/// existing child is first matched through MergeChildCollection; in CreateEntities mode the
		/// identifier passed on stays null.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.Unhandled;
			var typeName = GetEntityTypeName(xmlReader);
			if (typeName == null)
				throw new ImportException("Child entity must provide a type name.");
			EntityImportIdentifier entityImportIdentifier = null;
			if (xmlReader.LocalName == "DescriptionTemplates")
			{
				if (context.Configuration.ImportMode != ImportMode.CreateEntities)
					MergeChildCollection(xmlReader, entityIdentifier, "DescriptionTemplates", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out entityImportIdentifier);
				return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "DescriptionTemplates", entityImportIdentifier, context, parentImportMode);
			}
			return ChildMergeState.Unhandled;
		}
		/// <summary>
		/// Only an Organization or Project parent with property name "StereotypeSettings" is
		/// accepted; any other parent or name leaves the entity unchanged.
		/// </summary>
		public override void SetParent(EntityComponent.Entities.StereotypeSettings entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is EntityComponent.Entities.Organization && parentChildPropertyName == "StereotypeSettings")
			{
				entity.Organization = (EntityComponent.Entities.Organization)parent;
				return;
			}
			if (parent is EntityComponent.Entities.Project && parentChildPropertyName == "StereotypeSettings")
			{
				entity.Project = (EntityComponent.Entities.Project)parent;
			}
		}
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}
		/// <summary>
		/// The three identity setters parse with XmlConvert.ToGuid, which throws FormatException
		/// for malformed strings.
		/// </summary>
		public override void SetUuid(EntityComponent.Entities.StereotypeSettings entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}
		public override string GetUuid(EntityComponent.Entities.StereotypeSettings entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		public override void SetOuid(EntityComponent.Entities.StereotypeSettings entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}
		public override string GetOuid(EntityComponent.Entities.StereotypeSettings entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		public override void SetCuid(EntityComponent.Entities.StereotypeSettings entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}
		public override string GetCuid(EntityComponent.Entities.StereotypeSettings entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		public override void SetIsStub(EntityComponent.Entities.StereotypeSettings entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}
		/// <summary>
		/// Only "DescriptionTemplates" is a child element name, matching the name checked in
		/// MergeChildElement.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			var result = false;
			if(localName == "DescriptionTemplates")
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// The target counts as modified when the revision recorded at the merge replication point
		/// has an older EntityVersion than the current entity: revision version 3 against entity
		/// version 5 gives true. If no revision exists at that point, it gives false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(EntityComponent.Entities.StereotypeSettings entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			var rev = StereotypeSettingsRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
			if(rev != null && rev.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Mirrors UpdateAttributes. The inner else belongs to the ContainsKey test, so an ignored
		/// Color skips the whole comparison. A stored null Color against "10" is unequal, and a
		/// missing attribute is equal only when Color is null.
		/// </summary>
		public override bool CheckEqualityOnAttributes(EntityComponent.Entities.StereotypeSettings entity, Dictionary<string, string> attributes, ImportContext context)
		{
			var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("Color", attributesToIgnore))
				if (attributes.ContainsKey("Color"))
				{
					if (entity.Color != XmlConvert.ToInt64(attributes["Color"]))
						return false;
				}
				else
				{
					if (entity.Color != null) return false;
				}
			return true;
		}
		/// <summary>
		/// Returns Unknown when the referenced stereotype has no imported counterpart yet, so the
		/// comparison cannot be decided. A StereoType key whose value is null counts as Equal as
		/// long as the entity has some stereotype.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(EntityComponent.Entities.StereotypeSettings entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("StereoType")) 
			{
				if (entity.StereoType == null)
					return ComparisionState.Unequal;
				var stereoTypeOldId = references["StereoType"];
				if (stereoTypeOldId != null)
				{
					var stereoTypeNewEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeOldId, context);
					if (stereoTypeNewEntity == null)
						return ComparisionState.Unknown;
					// Stereotypes are compared by Id of the entity resolved from the old XMI id,
					// not by object identity.
					if (entity.StereoType.Id != stereoTypeNewEntity.Id)
						return ComparisionState.Unequal;
				}
			}
			else
			{
				if (entity.StereoType != null)
					return ComparisionState.Unequal;
			}
			return ComparisionState.Equal;
		}
		/// <summary>
		/// StereotypeSettings has no file streams, so both file stream checks always report
		/// equality.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(EntityComponent.Entities.StereotypeSettings entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}
		public override bool CheckEqualityOnFileStreams(EntityComponent.Entities.StereotypeSettings entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}
		/// <summary>
		/// Copies only the known attribute name from the XML attributes; every other attribute is
		/// dropped.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var attributes = new Dictionary<string, string>();
			if (xmlAttributes.ContainsKey("Color"))
				attributes.Add("Color", xmlAttributes["Color"]);
			return attributes;
		}
		/// <summary>
		/// Same filtering for references: only "StereoType" is kept.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var references = new Dictionary<string, string>();
			if(xmlReferences.ContainsKey("StereoType"))
				references.Add("StereoType", xmlReferences["StereoType"]);
			return references;
		}
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			ReadDescriptionTemplatesChild(entityIdentifier, context);
		}
		/// <summary>
		/// Removes DescriptionTemplates children with respect to the given replication point,
		/// through the base collection helper.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			RemoveChildrenFromCollection("DescriptionTemplates", entityIdentifier, context, replicationPoint);
		}
		/// <summary>
		/// Only "Color" is convertible, giving a boxed long; any other name returns false with
		/// value null.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			var result = false;
			if (attributeName == "Color")
			{
				value = XmlConvert.ToInt64(attributeValue);
				result = true;
			}
			return result;
		}
		public override long GetLastRevisionId(EntityComponent.Entities.StereotypeSettings entity, ImportContext context)
		{
			// Unlike the exporter's -1, a settings entity without a recorded revision defers to
			// the base implementation.
			var lastRevision = StereotypeSettingsRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.StereotypeSettingsRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}
		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are only collected when merging into existing data with
			// MergeMarkAsDeleted. Each deleted StereotypeSettings in the target project is
			// registered with empty uuid, ouid and cuid and its revision point id.
			if ((context.Configuration.ImportMode != ImportMode.CreateEntities) && (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.MergeMarkAsDeleted))
			{
				var deletedEntities = StereotypeSettingsRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var item in deletedEntities)
				{
					var entityImportIdentifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings), item.StereotypeSettingsId, string.Empty, string.Empty, string.Empty, item.StereotypeSettingsRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityImportIdentifier);
				}
			}
		}
		/// <summary>
		/// The reference and attribute names yielded here must match the keys read in
		/// GetReferences, GetAttributes and the update and comparison methods.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			yield return ("StereoType");
		}
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return ("Color");
		}
		/// <summary>
		/// Returns a new empty list, since DescriptionTemplates is the only child collection and it
		/// is handled as a multi-element collection.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}
		/// <summary>
		/// Clears StereoType, the one reference that UpdateRequiredReferences assigns.
		/// </summary>
		public override void ResetRequiredReferences(EntityComponent.Entities.StereotypeSettings entity, ImportContext context)
		{
			entity.StereoType = null;
		}
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
		/// <summary>
		/// Loads the stored settings by id and registers every description template it holds as a
		/// "DescriptionTemplates" child. The identifiers are built with the template importer's
		/// uuid, ouid, cuid and deviance values.
		/// </summary>
		private void ReadDescriptionTemplatesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var realEntityInstance = EntityManager.Load<EntityComponent.Entities.StereotypeSettings>(entityIdentifier.Id, context);
			// The predicate accepts every child, so no template is filtered out.
			Func<EntityComponent.Entities.StereotypeDescriptionTemplate, bool> accepted = (childEntityInstance) => { return true; };
			foreach (var child in realEntityInstance.DescriptionTemplates.Where(accepted))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "DescriptionTemplates", new EntityImportIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context), context.StereotypeDescriptionTemplateImportInstance.GetUuid(child, context), context.StereotypeDescriptionTemplateImportInstance.GetOuid(child, context), context.StereotypeDescriptionTemplateImportInstance.GetCuid(child, context), context.StereotypeDescriptionTemplateImportInstance.GetDevianceEntityIdentifier(child, context)));
			}
		}
	}
}
