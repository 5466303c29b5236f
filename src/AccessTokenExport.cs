/*
 * Writes an AccessToken entity as XMI: its value attributes go on the element, and at most one
 * ElementHierarchyAccess child may be nested inside it. Export runs in two phases on a shared
 * ExportContext. MarkDependencies marks the owning DatabaseUser and records this token as that
 * user's marked child under PersonalAccessTokens. MarkChildren marks the ElementHierarchyAccess
 * child with its descendants and records it under this token. WriteXmiObjectElements later looks
 * up that recorded child, so it writes nothing for it unless MarkChildren recorded one first.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	public class AccessTokenExport : EntityExportBase<AccessToken, ExportContext> {

		/// <summary>
		/// Both byte arrays are written as Base64 text. ExpirationDateTime is written in UTC form
		/// only when the context exports that property and a value exists, so a null expiry leaves
		/// the attribute out rather than writing it empty.
		/// </summary>
		public override void WriteXmiValueAttributes(AccessToken entity, XmlWriter writer, ExportContext context) {
			writer.WriteAttributeString("AccessTokenHash", Convert.ToBase64String(entity.AccessTokenHash));
			if(ExportProperty("ExpirationDateTime", context)) {
				if(entity.ExpirationDateTime.HasValue) {
					writer.WriteAttributeString("ExpirationDateTime", XmlConvert.ToString(entity.ExpirationDateTime.Value, XmlDateTimeSerializationMode.Utc));
				} 
			}
			writer.WriteAttributeString("Name", entity.Name);
			writer.WriteAttributeString("AccessTokenSalt", Convert.ToBase64String(entity.AccessTokenSalt));
				}

		/// <summary>
		/// No reference attributes are written. The tie to DatabaseUser is carried by the parent
		/// and child marking in MarkDependencies instead.
		/// </summary>
		public override void WriteXmiReferenceAttributes(AccessToken entity, XmlWriter writer, ExportContext context) {
			}
		
		/// <summary>
		/// Access tokens have no file streams, so both file stream hooks write nothing.
		/// </summary>
		public override void WriteFileStreamReferences(AccessToken entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			
		}

		public override void WriteFileStreams(AccessToken entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			
		}
		
		/// <summary>
		/// Reads back the identifier that MarkChildren recorded under ElementHierarchyAccess. When
		/// nothing was recorded, because the child is absent or excluded, no element is written.
		/// </summary>
		public override void WriteXmiObjectElements(AccessToken entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			EntityIdentifier markedAccessTokenHierarchyAccess = GetMarkedChildIdentifier(entityIdentifier, "ElementHierarchyAccess", context);
			if(!(markedAccessTokenHierarchyAccess is null)) {
				context.GetExporterInstance(markedAccessTokenHierarchyAccess.Type).Write(markedAccessTokenHierarchyAccess, "ElementHierarchyAccess", writer, context);
			}
		}

		/// <summary>
		/// Flags this token as having a parent and marks the owning DatabaseUser for export. It
		/// then registers the token as a marked child of that user under PersonalAccessTokens, the
		/// same lookup mechanism that WriteXmiObjectElements uses for its own child.
		/// </summary>
		public override void MarkDependencies(AccessToken entity, EntityIdentifier entityIdentifier, ExportContext context) {
			EntityIdentifier assocDatabaseUserIdentifier = GetParentDatabaseUserIdentifier(entity, context);
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(assocDatabaseUserIdentifier.Type).MarkForExport(assocDatabaseUserIdentifier, context);
						AddMarkedChildEntity(assocDatabaseUserIdentifier, "PersonalAccessTokens", entityIdentifier, context);
		}
		
		/// <summary>
		/// MarkForExportWithChildren is used so the access entry's own descendants are marked too.
		/// The resulting identifier is stored under this token for WriteXmiObjectElements.
		/// </summary>
		public override void MarkChildren(AccessToken entity, EntityIdentifier entityIdentifier, ExportContext context) {
			EntityIdentifier childElementHierarchyAccessIdentifier = GetChildElementHierarchyAccessIdentifier(entity, context);
			if(!(childElementHierarchyAccessIdentifier is null)) {
				context.GetExporterInstance(childElementHierarchyAccessIdentifier.Type).MarkForExportWithChildren(childElementHierarchyAccessIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "ElementHierarchyAccess", childElementHierarchyAccessIdentifier, context);
			}
		}
		/// <summary>
		/// Returns null when the context excludes the ElementHierarchyAccess child or when the
		/// token has none. Otherwise it builds the identifier from the runtime type and
		/// EntityManager's id.
		/// </summary>
		private EntityIdentifier GetChildElementHierarchyAccessIdentifier(AccessToken entity, ExportContext context) {
			if(!ExportChildEntity(entity, "ElementHierarchyAccess", context)) {
				return null;
			}
			ElementHierarchyAccess childElementHierarchyAccess = entity.ElementHierarchyAccess;
			if(childElementHierarchyAccess == null) {
				return null;
			}
			return new EntityIdentifier(childElementHierarchyAccess.GetType(), EntityManager.GetIdentifier(childElementHierarchyAccess, context));
		}
		/// <summary>
		/// Access tokens export no unique identifiers, so GetUuid, GetOuid and GetCuid all return
		/// null.
		/// </summary>
		public override string GetUuid(AccessToken entity, ExportContext context) {
			return null;
		}

		public override string GetOuid(AccessToken entity, ExportContext context) {
			return null;
		}
		/// <summary>
		/// Returns null when the token has no DatabaseUser.
		/// </summary>
		private static EntityIdentifier GetParentDatabaseUserIdentifier(AccessToken entity, ExportContext context) {
			DatabaseUser assocPersonalAccessTokensDatabaseUser = entity.DatabaseUser;
			if (!(assocPersonalAccessTokensDatabaseUser is null)) {
				return new EntityIdentifier(assocPersonalAccessTokensDatabaseUser.GetType(), EntityManager.GetIdentifier(assocPersonalAccessTokensDatabaseUser, context));
			}
			return null;
			}
			
		public override string GetCuid(AccessToken entity, ExportContext context) {
			return null;
		}
	}
}
