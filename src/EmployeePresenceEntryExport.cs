/*
 * Exports an employee presence entry as an XMI element with six value attributes and no
 * references. MarkDependencies makes the entry a child of its employee presence, recorded under
 * "EmployeePresenceEntries", so that the parent is exported with it. Unlike the cost center
 * exporters, this one marks no user or other dependency. Identities are formatted with XmlConvert,
 * and the last revision id falls back to -1.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class EmployeePresenceEntryExport : EntityExportBase<EmployeePresenceEntry, ExportContext>
	{
		public override void WriteXmiValueAttributes(EmployeePresenceEntry entity, XmlWriter writer, ExportContext context)
		{
			// All three date/time values are written in UTC mode, so TimeFrom, TimeTo and Date
			// share one time base.
			writer.WriteAttributeString("TimeFrom", XmlConvert.ToString(entity.TimeFrom, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("TimeTo", XmlConvert.ToString(entity.TimeTo, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("ActualWorkingTime", XmlConvert.ToString(entity.ActualWorkingTime));
			writer.WriteAttributeString("Break", XmlConvert.ToString(entity.Break));
			writer.WriteAttributeString("Date", XmlConvert.ToString(entity.Date, XmlDateTimeSerializationMode.Utc));
			// Note is written as is, without XmlConvert. The XmlWriter escapes any characters that
			// are special in attribute text.
			writer.WriteAttributeString("Note", entity.Note);
		}

		public override void WriteXmiReferenceAttributes(EmployeePresenceEntry entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreamReferences(EmployeePresenceEntry entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(EmployeePresenceEntry entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(EmployeePresenceEntry entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void MarkDependencies(EmployeePresenceEntry entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The presence parent is required. If EmployeePresence is null, the helper returns
			// null and the next Type access throws NullReferenceException.
			EntityIdentifier employeePresenceIdentifier = GetParentEmployeePresenceIdentifier(entity, context);

			entityIdentifier.HasParent = true;
			context.GetExporterInstance(employeePresenceIdentifier.Type).MarkForExport(employeePresenceIdentifier, context);
			// "EmployeePresenceEntries" is the relation name under which the parent's marked
			// children are stored and later looked up, so it must match the name the parent uses.
			AddMarkedChildEntity(employeePresenceIdentifier, "EmployeePresenceEntries", entityIdentifier, context);
		}

		public override void MarkChildren(EmployeePresenceEntry entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override string GetUuid(EmployeePresenceEntry entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(EmployeePresenceEntry entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(EmployeePresenceEntry entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override long GetLastRevisionId(EmployeePresenceEntry entity, ExportContext context)
		{
			var revisionEntity = entity.GetLastRevision(context.NHibernateSession);
			// -1 stands for an entry without any revision in the current session.
			return revisionEntity != null ? revisionEntity.EmployeePresenceEntryRevisionPointId : -1;
		}

		private static EntityIdentifier GetParentEmployeePresenceIdentifier(EmployeePresenceEntry entity, ExportContext context)
		{
			EmployeePresence employeePresenceEntityInstance = entity.EmployeePresence;

			// The identifier is built from the parent's runtime type and its EntityManager key.
			// Equal parents therefore resolve to the same identifier and exporter.
			return employeePresenceEntityInstance != null ? new EntityIdentifier(employeePresenceEntityInstance.GetType(), EntityManager.GetIdentifier(employeePresenceEntityInstance, context)) : null;
		}
	}
}
