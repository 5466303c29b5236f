namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using System;
	using System.Xml;

	/// <summary>
	/// Exports a login attempt as an XMI element. It has no references, file streams or children of
	/// its own and is written only as a member of the parent history's "LoginAttempts" collection.
	/// </summary>
	public class LoginAttemptExport : EntityExportBase<LoginAttempt, ExportContext>
	{
		/// <summary>
		///  Write the value attributes for the given entity.
		/// </summary>	
		/// <param name="entity">The entity to export.</param>
		/// <param name="writer">The xml writer used for the export.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiValueAttributes(LoginAttempt entity, XmlWriter writer, ExportContext context)
		{
			// The timestamp is always serialized in UTC form, so the written value does not depend
			// on the exporting machine's time zone.
			writer.WriteAttributeString("LoginAttemptDateTime", XmlConvert.ToString(entity.LoginAttemptDateTime, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("WasLoginAttemptSuccessful", XmlConvert.ToString(entity.WasLoginAttemptSuccessful));

			// Optional string attributes are written only when the context allows the property and
			// the value is non-null. An absent attribute therefore stands for a null value, not
			// for an empty string.
			if (ExportProperty("ClientIpAddress", context) && entity.ClientIpAddress != null)
			{
				writer.WriteAttributeString("ClientIpAddress", entity.ClientIpAddress);
			}

			if (ExportProperty("ClientMachineName", context) && entity.ClientMachineName != null)
			{
				writer.WriteAttributeString("ClientMachineName", entity.ClientMachineName);
			}

			// The enum is written through the context's converter rather than ToString(), so the
			// XML name stays under the exchange format's control.
			writer.WriteAttributeString("ClientKind", context.XmlEnumConvert.ToString(entity.ClientKind));		}

		/// <summary>
		/// Writes the references as xml attributes.
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="writer">The xml writer used for the export.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiReferenceAttributes(LoginAttempt entity, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes the file stream references.
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="entityIdentifier">The identifier of the entity that will do the referencing.</param>
		/// <param name="writer">The xml writer used for the export.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreamReferences(LoginAttempt entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes the child elements (CDATA and file stream elements) to the given write.
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="entityIdentifier">The identifier of the entity that will do the referencing.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The context.</param>
		public override void WriteFileStreams(LoginAttempt entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes the xmi object child elements (CDATA and file stream elements) to the given writer.
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="entityIdentifier">The identifier of the entity that will do the referencing.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The context.</param>
		public override void WriteXmiObjectElements(LoginAttempt entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Marks the parent entities for export. Parent entities are transient. The parent is only exported in the context of the child entity.
		/// </summary>
		/// <param name="entity">The entity that has parents to mark.</param>
		/// <param name="entityIdentifier">The identifier of the entity.</param>
		/// <param name="context">The context.</param>
		public override void MarkDependencies(LoginAttempt entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The returned identifier is null when the attempt has no history. The next lines
			// dereference it, so this method assumes every exported attempt has a parent history.
			EntityIdentifier parentLoginAttemptHistoryIdentifier = GetParentLoginAttemptHistoryIdentifier(entity, context);
			// The flag is set before the parent is marked so the exporter treats this entity as
			// nested under its parent rather than as a top-level element.
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentLoginAttemptHistoryIdentifier.Type).MarkForExport(parentLoginAttemptHistoryIdentifier, context);
			// Registers this attempt under the parent's "LoginAttempts" collection, which is where
			// it will be written once the parent is exported.
			AddMarkedChildEntity(parentLoginAttemptHistoryIdentifier, "LoginAttempts", entityIdentifier, context);
		}

		/// <summary>
		/// Marks the child entities for export.
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="entityIdentifier">The identifier of the entity that will do the referencing.</param>
		/// <param name="context">The export context.</param>
		public override void MarkChildren(LoginAttempt entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		/// <summary>
		/// Gets the uuid of the entity.
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The uuid of the entity.</returns>
		public override string GetUuid(LoginAttempt entity, ExportContext context)
		{
			// The uuid, ouid and cuid are all emitted through XmlConvert, so the importer can
			// parse them back with the matching XmlConvert methods.
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Gets the parent login attempt history identifier.
		/// </summary>
		/// <param name="entity">The login attempt.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The login attempt history identifier or null.</returns>
		private static EntityIdentifier GetParentLoginAttemptHistoryIdentifier(LoginAttempt entity, ExportContext context)
		{
			LoginAttemptHistory loginAttemptHistory = entity.LoginAttemptHistory;
			if (loginAttemptHistory != null)
			{
				return new EntityIdentifier(loginAttemptHistory.GetType(), EntityManager.GetIdentifier(loginAttemptHistory, context));
			}

			return null;
		}

		/// <summary>
		/// Gets the ouid of the entity.
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The ouid of the entity.</returns>
		public override string GetOuid(LoginAttempt entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Gets the cuid of the entity.
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The cuid of the entity.</returns>
		public override string GetCuid(LoginAttempt entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
	}
}
