/*
 * Writes a UserAccessRights entity to XMI export: two access-kind enum values become attributes,
 * and export marking links the entity to its owning User when it has one. MarkDependencies gets
 * the parent identifier from GetParentUserIdentifier. When there is a parent, it sets HasParent,
 * has the exporter for the parent's type mark that parent, and registers this entity as a child
 * under "UserAccessRights". The reference, file stream, object element and child hooks write
 * nothing, and the Get*uid methods format the stored Guids with XmlConvert.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
    /// <summary>
    /// Class UserAccessRightsExport
    /// </summary>
    public class UserAccessRightsExport : EntityExportBase<UserAccessRights, ExportContext>
	{
		public override void WriteXmiValueAttributes(UserAccessRights entity, XmlWriter writer, ExportContext context)
		{
            // The enum values are turned into text by the context's XmlEnumConvert, so their
            // written form is set by that converter, not by this method.
            writer.WriteAttributeString("TimeRecordingReportingAccessKind", context.XmlEnumConvert.ToString(entity.TimeRecordingReportingAccessKind));
            writer.WriteAttributeString("TimeRecordingReportingActivitiyAccessKind", context.XmlEnumConvert.ToString(entity.TimeRecordingReportingActivitiyAccessKind));
		}

		public override void WriteXmiReferenceAttributes(UserAccessRights entity, XmlWriter writer, ExportContext context)
		{

		}

		public override void WriteFileStreamReferences(UserAccessRights entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{

		}

		public override void WriteFileStreams(UserAccessRights entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

        public override void WriteXmiObjectElements(UserAccessRights entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{

		}

        public override void MarkDependencies(UserAccessRights entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// This returns null for access rights without a User, in which case no parent is
			// marked.
			EntityIdentifier parentId = GetParentUserIdentifier(entity, context);
			if (parentId == null)
			{
				return;
			}
			// Only access rights that have a User reach this point, so HasParent stays unchanged
			// for access rights without an owner.
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentId.Type).MarkForExport(parentId, context);
			AddMarkedChildEntity(parentId, "UserAccessRights", entityIdentifier, context);
		}

        public override void MarkChildren(UserAccessRights entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override string GetUuid(UserAccessRights entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Pairs the User's runtime type, which MarkDependencies uses to pick the parent's
		/// exporter, with the id that EntityManager returns for that User.
		/// </summary>
		private static EntityIdentifier GetParentUserIdentifier(UserAccessRights entity, ExportContext context)
		{
			// Checks whether the parent entity exists
            User parent = entity.User;
			if (parent != null)
			{
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context)); 
			}
			return null;
		}

		public override string GetOuid(UserAccessRights entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(UserAccessRights entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
	}
}
