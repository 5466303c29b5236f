/*
 * Serializes an EmployeeDataAuthorization entity for XMI export and decides which related database
 * users are exported with it. It writes two boolean flags as value attributes and writes the
 * AuthorizedForDatabaseUser reference as an xmi id obtained from the database-user exporter held
 * in the context. During marking, the entity is registered as a child of its
 * AuthorizedDatabaseUser under "GrantedEmployeeDataAuthorizations", and the
 * AuthorizedForDatabaseUser is marked as well. The reference attribute and the reference marking
 * share the same ExportReferenceEntity check, so a written reference corresponds to a user that
 * marking also handled.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Entities;

	/// <summary>
	/// Exporter with no file streams, nested elements or children: only two flags, one reference
	/// and its parent link are emitted.
	/// </summary>
	public class EmployeeDataAuthorizationExport : EntityExportBase<EmployeeDataAuthorization, ExportContext>
	{
		public override void WriteXmiValueAttributes(EmployeeDataAuthorization entity, XmlWriter writer, ExportContext context)
		{
			// XmlConvert.ToString(bool) yields the XML Schema lexical forms, so a set flag is
			// written as "true" and a cleared one as "false".
			writer.WriteAttributeString("CanAccessEmployeePresence", XmlConvert.ToString(entity.CanAccessEmployeePresence));
			writer.WriteAttributeString("CanEditEmployeeCalendar", XmlConvert.ToString(entity.CanEditEmployeeCalendar));
		}

		public override void WriteXmiReferenceAttributes(EmployeeDataAuthorization entity, XmlWriter writer, ExportContext context)
		{
			// The attribute is omitted when the context excludes this reference or when no user is
			// assigned, so importers can see a missing attribute.
			if (ExportReferenceEntity(entity, "AuthorizedForDatabaseUser", context) && entity.AuthorizedForDatabaseUser != null)
			{
				// The id comes from the database-user exporter rather than this class, so it
				// matches the id that exporter writes on the user element itself.
				writer.WriteAttributeString("AuthorizedForDatabaseUser", context.DatabaseUserExportInstance.GetXmiId(entity.AuthorizedForDatabaseUser, context));
			}
		}

		/// <summary>
		/// These three overrides are intentionally empty because the entity carries no file streams
		/// and no nested object elements.
		/// </summary>
		public override void WriteFileStreamReferences(EmployeeDataAuthorization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(EmployeeDataAuthorization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(EmployeeDataAuthorization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void MarkDependencies(EmployeeDataAuthorization entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			var parentAuthorizedDatabaseUserIdentifier = GetParentAuthorizedDatabaseUserIdentifier(entity, context);
			// Flagging a parent marks this entity as nested inside its database user rather than
			// exported on its own.
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentAuthorizedDatabaseUserIdentifier.Type).MarkForExport(parentAuthorizedDatabaseUserIdentifier, context);
			// Registers this entity under the parent's "GrantedEmployeeDataAuthorizations" key,
			// the same mechanism EmployeePresenceExport uses for its entries.
			AddMarkedChildEntity(parentAuthorizedDatabaseUserIdentifier, "GrantedEmployeeDataAuthorizations", entityIdentifier, context);

			// Unlike the parent, this association is optional: a null identifier means it is
			// excluded by the context or unassigned, and nothing is marked.
			var associatedAuthorizedForDatabaseUserIdentifier = GetAssociatedAuthorizedForDatabaseUserIdentifier(entity, context);
			if (associatedAuthorizedForDatabaseUserIdentifier != null)
			{
				context.GetExporterInstance(associatedAuthorizedForDatabaseUserIdentifier.Type).MarkForExport(associatedAuthorizedForDatabaseUserIdentifier, context);
			}
		}

		public override void MarkChildren(EmployeeDataAuthorization entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override string GetUuid(EmployeeDataAuthorization entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Returns null when no AuthorizedDatabaseUser is set; the identifier uses the runtime
		/// type, so the exporter selected via its Type matches the concrete class.
		/// </summary>
		private static EntityIdentifier GetParentAuthorizedDatabaseUserIdentifier(EmployeeDataAuthorization entity, ExportContext context)
		{
			var authorizedDatabaseUser = entity.AuthorizedDatabaseUser;
			if (authorizedDatabaseUser != null)
			{
				return new EntityIdentifier(authorizedDatabaseUser.GetType(), EntityManager.GetIdentifier(authorizedDatabaseUser, context));
			}
			return null;
		}

		public override string GetOuid(EmployeeDataAuthorization entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Returns null in two cases: the context excludes the reference, or the entity has no
		/// AuthorizedForDatabaseUser.
		/// </summary>
		private EntityIdentifier GetAssociatedAuthorizedForDatabaseUserIdentifier(EmployeeDataAuthorization entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "AuthorizedForDatabaseUser", context))
			{
				return null;
			}

			var authorizedForDatabaseUser = entity.AuthorizedForDatabaseUser;
			if (authorizedForDatabaseUser == null)
			{
				return null;
			}

			return new EntityIdentifier(authorizedForDatabaseUser.GetType(), EntityManager.GetIdentifier(authorizedForDatabaseUser, context));
		}

		public override string GetCuid(EmployeeDataAuthorization entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
	}
}
