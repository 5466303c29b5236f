/*
 * Exports a cost center resource as an XMI element that has no value attributes and only a User
 * reference attribute. In the marking phase, MarkDependencies registers the resource as a child of
 * its cost center under "CostCenterResources" and also marks the associated user for export. The
 * identity strings come from XmlConvert. The revision id comes from the entity's latest revision,
 * or is -1 when there is none.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class CostCenterResourceExport : EntityExportBase<CostCenterResource, ExportContext>
	{
		public override void WriteXmiValueAttributes(CostCenterResource entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiReferenceAttributes(CostCenterResource entity, XmlWriter writer, ExportContext context)
		{
			// The value is the XMI id that the user exporter assigns to the same user that
			// MarkDependencies marks for export.
			writer.WriteAttributeString("User", context.UserExportInstance.GetXmiId(entity.User, context));
		}

		public override void WriteFileStreamReferences(CostCenterResource entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(CostCenterResource entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(CostCenterResource entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void MarkDependencies(CostCenterResource entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// A cost center is required here. Without one, the helper returns null and reading its
			// Type on the next lines throws NullReferenceException.
			EntityIdentifier costCenterIdentifier = GetParentCostCenterIdentifier(entity, context);

			entityIdentifier.HasParent = true;
			context.GetExporterInstance(costCenterIdentifier.Type).MarkForExport(costCenterIdentifier, context);
			// The child is recorded under the name "CostCenterResources" on the cost center's
			// identifier. GetMarkedChildrenIdentifiers later looks up children by this same name
			// string.
			AddMarkedChildEntity(costCenterIdentifier, "CostCenterResources", entityIdentifier, context);

			// The user is only marked for export, not added as a child. A missing user also yields
			// a null identifier, so reading Type throws.
			EntityIdentifier userIdentifier = GetAssociatedUserIdentifier(entity, context);
			context.GetExporterInstance(userIdentifier.Type).MarkForExport(userIdentifier, context);
		}

		public override void MarkChildren(CostCenterResource entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override string GetUuid(CostCenterResource entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		private static EntityIdentifier GetParentCostCenterIdentifier(CostCenterResource entity, ExportContext context)
		{
			CostCenter costCenterEntityInstance = entity.CostCenter;

			// The identifier pairs the runtime type, which GetExporterInstance uses to choose an
			// exporter, with the key that EntityManager resolves for this context.
			return costCenterEntityInstance != null ? new EntityIdentifier(costCenterEntityInstance.GetType(), EntityManager.GetIdentifier(costCenterEntityInstance, context)) : null;
		}

		public override string GetOuid(CostCenterResource entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		private EntityIdentifier GetAssociatedUserIdentifier(CostCenterResource entity, ExportContext context)
		{
			User associatedUser = entity.User;

			return associatedUser != null ? new EntityIdentifier(associatedUser.GetType(), EntityManager.GetIdentifier(associatedUser, context)) : null;
		}

		public override string GetCuid(CostCenterResource entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override long GetLastRevisionId(CostCenterResource entity, ExportContext context)
		{
			CostCenterResourceRevision revisionEntity = entity.GetLastRevision(context.NHibernateSession);

			// GetLastRevision reads through the context's NHibernate session. -1 means that no
			// revision was found.
			return (revisionEntity != null) ? revisionEntity.CostCenterResourceRevisionPointId : -1;
		}
	}
}
