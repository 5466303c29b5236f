/*
 * Writes a StereotypeSettings entity to XMI and marks the entities that must be exported with it.
 * MarkDependencies marks the owning organization and project, when set, and registers this entity
 * as their "StereotypeSettings" child; it also marks the referenced stereotype. MarkChildren marks
 * each description template and records it under "DescriptionTemplates". WriteXmiObjectElements
 * writes only the templates recorded that way, so marking must run before writing for them to
 * appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public	class StereotypeSettingsExport : EntityExportBase<StereotypeSettings, ExportContext>
	{
		
		public override void WriteXmiValueAttributes(StereotypeSettings entity, XmlWriter writer, ExportContext context) {
			// Color is left out when the property is excluded from export or has no value, rather
			// than being written empty.
			if (ExportProperty("Color", context)) {
				if (entity.Color.HasValue) {
					writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color.Value));
				}
			}
		}

		public override void WriteXmiReferenceAttributes(StereotypeSettings entity, XmlWriter writer, ExportContext context) {
			// The stereotype reference is always written, as the xmi id produced by the stereotype
			// exporter.
			writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
		}
		
		/// <summary>
		/// This entity has no file streams, so this method and the next one write nothing.
		/// </summary>
		public override void WriteFileStreamReferences(StereotypeSettings entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}
		
		public override void WriteFileStreams(StereotypeSettings entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}
		
		public override void WriteXmiObjectElements(StereotypeSettings entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			// The children recorded by MarkChildren are written in turn, each by the exporter that
			// matches its runtime type.
			foreach (EntityIdentifier identifier in GetMarkedChildrenIdentifiers(entityIdentifier, "DescriptionTemplates", context)) {
				context.GetExporterInstance(identifier.Type).Write(identifier, "DescriptionTemplates", writer, context);
			}
		}

		public override void MarkDependencies(StereotypeSettings entity, EntityIdentifier entityIdentifier, ExportContext context) {
			// Both an organization and a project can be set; each one that exists sets HasParent
			// and lists this entity as its child.
			EntityIdentifier organizationIentifier = GetParentOrganizationIdentifier(entity, context);
			if (organizationIentifier != null) {
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(organizationIentifier.Type).MarkForExport(organizationIentifier, context);
				AddMarkedChildEntity(organizationIentifier, "StereotypeSettings", entityIdentifier, context);
			}
			EntityIdentifier projectIdentifier = GetParentProjectIdentifier(entity, context);
			if (projectIdentifier != null) {
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(projectIdentifier.Type).MarkForExport(projectIdentifier, context);
				AddMarkedChildEntity(projectIdentifier, "StereotypeSettings", entityIdentifier, context);
			}
			// The stereotype is marked as a dependency only; unlike the parents, it does not list
			// this entity as a child.
			EntityIdentifier associatedStereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
			context.GetExporterInstance(associatedStereoTypeIdentifier.Type).MarkForExport(associatedStereoTypeIdentifier, context);
		}
		
		public override void MarkChildren(StereotypeSettings entity, EntityIdentifier entityIdentifier, ExportContext context) {
			foreach (EntityIdentifier identifier in GetChildDescriptionTemplatesIdentifiers(entity, context)) {
				context.GetExporterInstance(identifier.Type).MarkForExportWithChildren(identifier, context);
				AddMarkedChildEntity(entityIdentifier, "DescriptionTemplates", identifier, context);
			}
		}
		
		
		private IEnumerable<EntityIdentifier> GetChildDescriptionTemplatesIdentifiers(StereotypeSettings entity, ExportContext context) {
			// An empty sequence is returned when child export is disabled for
			// DescriptionTemplates, so MarkChildren marks nothing.
			if (!ExportChildEntities(entity, "DescriptionTemplates", context)) {
				return Enumerable.Empty<EntityIdentifier>();
			}
			Func<StereotypeDescriptionTemplate, bool> childEntityFilter = delegate(StereotypeDescriptionTemplate childEntityInstance)
				{
					return true;
				};
			var returnValue = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			// The filter accepts every template. Only templates that the context ignores by id
			// under "StereotypeSettings.DescriptionTemplates" are dropped.
			foreach (StereotypeDescriptionTemplate childEntity in entity.DescriptionTemplates.Where(childEntityFilter)) {
				if (!context.IgnoreChildByExport("StereotypeSettings.DescriptionTemplates", childEntity.Id)) {
					var identifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
					returnValue.Add(identifier);
				}
			}
			return returnValue;
		}
		
		public override string GetUuid(StereotypeSettings entity, ExportContext context) {
			// Identifiers are formatted with XmlConvert so they appear in XML form.
			return XmlConvert.ToString(entity.Uuid);
		}
		
		public override string GetOuid(StereotypeSettings entity, ExportContext context) {
			return XmlConvert.ToString(entity.Ouid);
		}
		
		private static EntityIdentifier GetParentOrganizationIdentifier(StereotypeSettings entity, ExportContext context) {
			var parent = entity.Organization;
			if (parent != null) {
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}
			return null;
		}
		
		public override string GetCuid(StereotypeSettings entity, ExportContext context) {
			return XmlConvert.ToString(entity.Cuid);
		}
		
		private static EntityIdentifier GetParentProjectIdentifier(StereotypeSettings entity, ExportContext context) {
			var parent = entity.Project;
			if (parent != null) {
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}
			return null;
		}

		public override long GetLastRevisionId(StereotypeSettings entity, ExportContext context) {
			StereotypeSettingsRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null) {
				return revision.StereotypeSettingsRevisionPointId;
			}
			// -1 is returned when the entity has no revision.
			return -1;
		}

		private EntityIdentifier GetAssociatedStereoTypeIdentifier(StereotypeSettings entity, ExportContext context) {
			if (entity.StereoType != null) {
				var identifierProperty = entity.StereoType;
				return new EntityIdentifier(identifierProperty.GetType(), EntityManager.GetIdentifier(identifierProperty, context));
			}
			return null;
		}
	}
}
