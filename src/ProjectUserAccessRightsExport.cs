/*
 * Writes a ProjectUserAccessRights entity to XMI export: its one boolean flag goes out as an
 * attribute, and export marking ties the entity to its owning ProjectUser. MarkDependencies gets
 * the parent's identifier from GetParentProjectUserIdentifier and sets HasParent on this entity's
 * identifier. It then asks the exporter registered for the parent's type to mark the parent, and
 * records this entity as a child under "ProjectUserAccessRights". The reference, file stream,
 * object element and child hooks write nothing, and the Get*uid methods format the stored Guids
 * with XmlConvert.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
    /// <summary>
    /// Class ProjectUserAccessRightsExport
    /// </summary>
    public class ProjectUserAccessRightsExport : EntityExportBase<ProjectUserAccessRights, ExportContext>
	{
		public override void WriteXmiValueAttributes(ProjectUserAccessRights entity, XmlWriter writer, ExportContext context)
		{
            // XmlConvert writes the bool as lowercase "true" or "false", the form
            // XmlConvert.ToBoolean reads back on import.
            writer.WriteAttributeString("CanViewTimeRecordingReporting", XmlConvert.ToString(entity.CanViewTimeRecordingReporting));
		}

		public override void WriteXmiReferenceAttributes(ProjectUserAccessRights entity, XmlWriter writer, ExportContext context)
		{

		}

		public override void WriteFileStreamReferences(ProjectUserAccessRights entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{

		}

		public override void WriteFileStreams(ProjectUserAccessRights entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

        public override void WriteXmiObjectElements(ProjectUserAccessRights entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{

		}

        public override void MarkDependencies(ProjectUserAccessRights entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			EntityIdentifier parentId = GetParentProjectUserIdentifier(entity, context);
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentId.Type).MarkForExport(parentId, context);
			// The property name given here is the same one ProjectUserAccessRightsImport.SetParent
			// checks before it assigns a ProjectUser parent.
			AddMarkedChildEntity(parentId, "ProjectUserAccessRights", entityIdentifier, context);
		}

        public override void MarkChildren(ProjectUserAccessRights entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override string GetUuid(ProjectUserAccessRights entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Builds the parent identifier from the ProjectUser's runtime type and the id
		/// EntityManager gives for it, and returns null when the entity has no ProjectUser.
		/// </summary>
		private static EntityIdentifier GetParentProjectUserIdentifier(ProjectUserAccessRights entity, ExportContext context)
		{
			// Checks whether the parent entity exists
            ProjectUser parent = entity.ProjectUser;
			if (parent != null)
			{
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context)); 
			}
			return null;
		}

		public override string GetOuid(ProjectUserAccessRights entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(ProjectUserAccessRights entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
	}
}
