/*
 * Exports a cost center working time entry as an XMI element. The element carries four value
 * attributes (date, working time, internal and external costs) and a User reference attribute. In
 * the marking phase, MarkDependencies registers the entry as a child of its cost center under
 * "CostCenterWorkingTimes" and marks the referenced user for export as an independent dependency.
 * It writes no nested elements or file streams. The last revision id falls back to -1 when the
 * entity has no revision.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class CostCenterWorkingTimeExport : EntityExportBase<CostCenterWorkingTime, ExportContext>
	{
		public override void WriteXmiValueAttributes(CostCenterWorkingTime entity, XmlWriter writer, ExportContext context)
		{
			// With XmlDateTimeSerializationMode.Utc, the date is written as a UTC instant. Readers
			// get the same value whatever the exporting machine's time zone.
			writer.WriteAttributeString("Date", XmlConvert.ToString(entity.Date, XmlDateTimeSerializationMode.Utc));
			// XmlConvert formats numbers with invariant rules, so the decimal separator does not
			// depend on the current culture.
			writer.WriteAttributeString("WorkingTime", XmlConvert.ToString(entity.WorkingTime));
			writer.WriteAttributeString("InternalCosts", XmlConvert.ToString(entity.InternalCosts));
			writer.WriteAttributeString("ExternalCosts", XmlConvert.ToString(entity.ExternalCosts));
		}

		public override void WriteXmiReferenceAttributes(CostCenterWorkingTime entity, XmlWriter writer, ExportContext context)
		{
			// This reference must match the XMI id under which the user itself is exported. That
			// user is marked in MarkDependencies below.
			writer.WriteAttributeString("User", context.UserExportInstance.GetXmiId(entity.User, context));
		}

		public override void WriteFileStreamReferences(CostCenterWorkingTime entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(CostCenterWorkingTime entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(CostCenterWorkingTime entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void MarkDependencies(CostCenterWorkingTime entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The entry cannot be exported without a cost center. A null identifier from the
			// helper makes the Type access below throw NullReferenceException.
			EntityIdentifier costCenterIdentifier = GetParentCostCenterIdentifier(entity, context);

			// HasParent is set before the parent is marked and the child link is added. The cost
			// center's element is then the place where this entry is written as a nested child.
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(costCenterIdentifier.Type).MarkForExport(costCenterIdentifier, context);
			AddMarkedChildEntity(costCenterIdentifier, "CostCenterWorkingTimes", entityIdentifier, context);

			EntityIdentifier userIdentifier = GetAssociatedUserIdentifier(entity, context);
			// The user is treated as a plain dependency: it is marked for export but no child link
			// is added, because it is only referenced by attribute.
			context.GetExporterInstance(userIdentifier.Type).MarkForExport(userIdentifier, context);
		}

		public override void MarkChildren(CostCenterWorkingTime entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override string GetUuid(CostCenterWorkingTime entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(CostCenterWorkingTime entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		private static EntityIdentifier GetParentCostCenterIdentifier(CostCenterWorkingTime entity, ExportContext context)
		{
			CostCenter costCenterEntityInstance = entity.CostCenter;

			// The runtime type from GetType, not the declared CostCenter type, selects the
			// exporter that GetExporterInstance returns for this identifier.
			return costCenterEntityInstance != null ? new EntityIdentifier(costCenterEntityInstance.GetType(), EntityManager.GetIdentifier(costCenterEntityInstance, context)) : null;
		}

		public override string GetCuid(CostCenterWorkingTime entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		private EntityIdentifier GetAssociatedUserIdentifier(CostCenterWorkingTime entity, ExportContext context)
		{
			User associatedUser = entity.User;

			return associatedUser != null ? new EntityIdentifier(associatedUser.GetType(), EntityManager.GetIdentifier(associatedUser, context)) : null;
		}

		public override long GetLastRevisionId(CostCenterWorkingTime entity, ExportContext context)
		{
			CostCenterWorkingTimeRevision revisionEntity = entity.GetLastRevision(context.NHibernateSession);

			// -1 is returned when the session finds no revision for this entry.
			return (revisionEntity != null) ? revisionEntity.CostCenterWorkingTimeRevisionPointId : -1;
		}
	}
}
