/*
 * Exports a password history record as an XMI element. The element holds the hash and the salt as
 * Base64 text and the modification date in UTC. The record has no references or nested elements.
 * MarkDependencies ties the record to its database user as the "PasswordHistory" child and marks
 * that user for export, so the record is written within the user. Identity strings come from
 * XmlConvert.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	[SuppressMessage("ReSharper disable UnusedMember.Global;ReSharper disable UnusedParameter.Global", "UnusedMember.Global",
		Justification = "This code is used only via reflection. E.g. in EntityComponent.EntitiesExportImport.ExportContext.GetExporter(Type type)")]
	public class PasswordHistoryExport : EntityExportBase<PasswordHistory, ExportContext>
	{
		public override void WriteXmiValueAttributes(PasswordHistory entity, XmlWriter writer, ExportContext context)
		{
			// Base64 turns the raw byte arrays into text that is valid in an XML attribute. A null
			// array makes Convert.ToBase64String throw ArgumentNullException.
			writer.WriteAttributeString("PasswordHash", Convert.ToBase64String(entity.PasswordHash));
			writer.WriteAttributeString("PasswordSalt", Convert.ToBase64String(entity.PasswordSalt));
			// UTC serialization keeps the modification date independent of the exporting machine's
			// time zone.
			writer.WriteAttributeString("PasswordModificationDate", XmlConvert.ToString(entity.PasswordModificationDate, XmlDateTimeSerializationMode.Utc));
		}

		public override void WriteXmiReferenceAttributes(PasswordHistory entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreamReferences(PasswordHistory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(PasswordHistory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(PasswordHistory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void MarkDependencies(PasswordHistory entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Without a database user the helper returns null, and reading Type on the marking
			// line throws NullReferenceException.
			EntityIdentifier databaseUserIdentifier = GetParentDatabaseUserIdentifier(entity, context);

			entityIdentifier.HasParent = true;
			context.GetExporterInstance(databaseUserIdentifier.Type).MarkForExport(databaseUserIdentifier, context);
			// "PasswordHistory" is the relation name under which this record is stored and later
			// looked up among the user's marked children.
			AddMarkedChildEntity(databaseUserIdentifier, "PasswordHistory", entityIdentifier, context);
		}

		public override void MarkChildren(PasswordHistory entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override string GetUuid(PasswordHistory entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		private static EntityIdentifier GetParentDatabaseUserIdentifier(PasswordHistory entity, ExportContext context)
		{
			DatabaseUser databaseUserEntityInstance = entity.DatabaseUser;

			// The runtime type chooses the user's exporter, and EntityManager supplies the key
			// within this export context.
			return databaseUserEntityInstance != null ? new EntityIdentifier(databaseUserEntityInstance.GetType(), EntityManager.GetIdentifier(databaseUserEntityInstance, context)) : null;
		}

		public override string GetOuid(PasswordHistory entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(PasswordHistory entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

	}
}
