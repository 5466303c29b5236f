/*
 * Turns a DatabaseUser entity into XMI-style XML during an export: its attributes, the parts it
 * shares with other elements, and its owned child entities. Work common to all elements
 * (identifiers, references, file streams, base attributes and base children) is passed to
 * context.IElementExportInstance, and the user-specific parts follow it. Two passes share state
 * through the context. MarkChildren selects each child, hands it to its own exporter, and records
 * it under a relationship name. WriteXmiObjectElements later reads only those recorded identifiers
 * back by the same names and writes them, so a child that was never marked is never written.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Collections;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
#pragma warning disable 612,618
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Exporter bound to DatabaseUser and ExportContext; the base class supplies ExportProperty,
	/// ExportChildEntity(ies), AddMarkedChildEntity and the GetMarked lookups used throughout.
	/// </summary>
	public class DatabaseUserExport: 
		EntityExportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser, ExportContext>
	{
		///<summary>
		///Write values
		///</summary>
		public override void WriteXmiValueAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, XmlWriter writer, ExportContext context)
		{			
			// The shared element attributes come first, so the DatabaseUser attributes follow them
			// on the same element; XmlWriter only accepts attributes before any element content,
			// so this whole method must run before WriteXmiObjectElements writes children.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Login, the boolean flags and ExportImportRights are written for every user, with no
			// ExportProperty check and no null check.
			writer.WriteAttributeString("Login", entity.Login);
			// Optional properties follow one rule: the attribute is emitted only when
			// ExportProperty allows that property name and the value is non-null; otherwise the
			// attribute is absent, not empty.
			if(ExportProperty("FullName", context) && entity.FullName != null)
			{
				writer.WriteAttributeString("FullName", entity.FullName);
			}
			if(ExportProperty("PasswordHash", context) && entity.PasswordHash != null)
			{
				writer.WriteAttributeString("PasswordHash", Convert.ToBase64String(entity.PasswordHash));
			}
			if(ExportProperty("PasswordSalt", context) && entity.PasswordSalt != null)
			{
				writer.WriteAttributeString("PasswordSalt", Convert.ToBase64String(entity.PasswordSalt));
			}
			// XmlConvert.ToString(bool) gives the XML Schema lowercase form, so true is written as
			// "true" and false as "false".
			writer.WriteAttributeString("IsDisabled", XmlConvert.ToString(entity.IsDisabled));
			writer.WriteAttributeString("IsAdministrator", XmlConvert.ToString(entity.IsAdministrator));
			if(ExportProperty("Photo", context) && entity.Photo != null)
			{
				// Byte arrays are stored as Base64 text; for example the three bytes 1, 2, 3
				// become "AQID".
				writer.WriteAttributeString("Photo", Convert.ToBase64String(entity.Photo));
			}
			writer.WriteAttributeString("CanLogin", XmlConvert.ToString(entity.CanLogin));
			if(ExportProperty("EMail", context) && entity.EMail != null)
			{
				writer.WriteAttributeString("EMail", entity.EMail);
			}
			if(ExportProperty("Initials", context) && entity.Initials != null)
			{
				writer.WriteAttributeString("Initials", entity.Initials);
			}
			if(ExportProperty("Phone", context) && entity.Phone != null)
			{
				writer.WriteAttributeString("Phone", entity.Phone);
			}
			if(ExportProperty("Mobile", context) && entity.Mobile != null)
			{
				writer.WriteAttributeString("Mobile", entity.Mobile);
			}
			if(ExportProperty("ActiveDirectorySecurityIdentifier", context) && entity.ActiveDirectorySecurityIdentifier != null)
			{
				writer.WriteAttributeString("ActiveDirectorySecurityIdentifier", entity.ActiveDirectorySecurityIdentifier);
			}
			writer.WriteAttributeString("IsNamedUserLicenseAssigned", XmlConvert.ToString(entity.IsNamedUserLicenseAssigned));
			// The enum goes through the context's XmlEnumConvert rather than XmlConvert, so its
			// text form is whatever that converter produces.
			writer.WriteAttributeString("ExportImportRights", context.XmlEnumConvert.ToString(entity.ExportImportRights));
			if(ExportProperty("TemporaryPasswordHash", context) && entity.TemporaryPasswordHash != null)
			{
				writer.WriteAttributeString("TemporaryPasswordHash", Convert.ToBase64String(entity.TemporaryPasswordHash));
			}
			if(ExportProperty("TemporaryPasswordSalt", context) && entity.TemporaryPasswordSalt != null)
			{
				writer.WriteAttributeString("TemporaryPasswordSalt", Convert.ToBase64String(entity.TemporaryPasswordSalt));
			}
			// Nullable dates need two checks, the property filter and HasValue, because .Value
			// would throw on null; Utc mode converts a local time to UTC before writing, so 10:00
			// local at UTC+2 is written as 08:00 with a Z suffix.
			if(ExportProperty("TemporaryPasswordExpirationDateTime", context))
			{
				if(entity.TemporaryPasswordExpirationDateTime != null)
				{
					writer.WriteAttributeString("TemporaryPasswordExpirationDateTime", XmlConvert.ToString(entity.TemporaryPasswordExpirationDateTime.Value, XmlDateTimeSerializationMode.Utc));
				}
			}

			writer.WriteAttributeString("UseTwoFactorAuthentication", XmlConvert.ToString(entity.UseTwoFactorAuthentication));
			// Same two-step filter-then-null pattern as the temporary expiration date, also
			// written in UTC.
			if(ExportProperty("PasswordModificationDateTime", context))
			{
				if(entity.PasswordModificationDateTime != null)
				{
					writer.WriteAttributeString("PasswordModificationDateTime", XmlConvert.ToString(entity.PasswordModificationDateTime.Value, XmlDateTimeSerializationMode.Utc));
				}
			}

			writer.WriteAttributeString("PasswordDoesNotExpire", XmlConvert.ToString(entity.PasswordDoesNotExpire));
			writer.WriteAttributeString("UserCanNotChangePassword", XmlConvert.ToString(entity.UserCanNotChangePassword));
			writer.WriteAttributeString("PasswordHasToBeChangedAtNextLogin", XmlConvert.ToString(entity.PasswordHasToBeChangedAtNextLogin));
			writer.WriteAttributeString("IsTwoFactorAuthenticationConfigured", XmlConvert.ToString(entity.IsTwoFactorAuthenticationConfigured));
			if(ExportProperty("TwoFactorAuthenticationSecret", context) && entity.TwoFactorAuthenticationSecret != null)
			{
				writer.WriteAttributeString("TwoFactorAuthenticationSecret", Convert.ToBase64String(entity.TwoFactorAuthenticationSecret));
			}
			if(ExportProperty("TemporaryTwoFactorAuthenticationSecret", context) && entity.TemporaryTwoFactorAuthenticationSecret != null)
			{
				writer.WriteAttributeString("TemporaryTwoFactorAuthenticationSecret", Convert.ToBase64String(entity.TemporaryTwoFactorAuthenticationSecret));
			}
			// Third nullable date using the same filter, null check and UTC conversion.
			if(ExportProperty("TemporaryTwoFactorAuthenticationSecretExpirationDateTime", context))
			{
				if(entity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime != null)
				{
					writer.WriteAttributeString("TemporaryTwoFactorAuthenticationSecretExpirationDateTime", XmlConvert.ToString(entity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime.Value, XmlDateTimeSerializationMode.Utc));
				}
			}
			
			// Last attribute; anything added after this method starts writing child elements would
			// be rejected by XmlWriter.
			writer.WriteAttributeString("CanOnlyAssignUsersFromOwnOrganization", XmlConvert.ToString(entity.CanOnlyAssignUsersFromOwnOrganization));
		}

		///<summary>
		///Write references
		///</summary>
		public override void WriteXmiReferenceAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, XmlWriter writer, ExportContext context)
		{
			// DatabaseUser adds no reference attributes of its own, so only the shared element
			// references are written.
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		///<summary>
		///Write filestream references
		///</summary>
		public override void WriteFileStreamReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// No user-specific file stream references; the shared element handles all of them.
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		///<summary>
		///Write files and filestreams
		///</summary>
		public override void WriteFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// File contents are likewise written only by the shared element exporter.
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}
		
		///<summary>
		///Write child objects
		///</summary>
		public override void WriteXmiObjectElements(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Shared element children are written before the user's own relationships. The
			// relationships then appear in the same fixed order that MarkChildren uses, and each
			// name must be spelled the same in both methods to be found again.
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			// Collection relationships can yield zero or more marked identifiers; an empty result
			// writes nothing.
			foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ElementNotifications", context))
			{
				// The exporter is looked up by the child's runtime type. Because identifiers are
				// built with GetType(), a subclass instance is written by its own exporter, and
				// the relationship name is passed as the element role.
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ElementNotifications", writer, context);
			}
			// Single-valued relationships return one identifier or null; null means the child was
			// not marked, so no element is written.
			var childEntityIdentifierNewsfeed = GetMarkedChildIdentifier(entityIdentifier, "Newsfeed", context);
			if (childEntityIdentifierNewsfeed != null)
			{ 
				context.GetExporterInstance(childEntityIdentifierNewsfeed.Type).Write(childEntityIdentifierNewsfeed, "Newsfeed", writer, context);
			}
			foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "PersonalAccessTokens", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "PersonalAccessTokens", writer, context);
			}
			foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "AuthenticatedClients", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "AuthenticatedClients", writer, context);
			}
			foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "PasswordHistory", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "PasswordHistory", writer, context);
			}
			var childEntityIdentifierLoginAttemptHistory = GetMarkedChildIdentifier(entityIdentifier, "LoginAttemptHistory", context);
			if (childEntityIdentifierLoginAttemptHistory != null)
			{ 
				context.GetExporterInstance(childEntityIdentifierLoginAttemptHistory.Type).Write(childEntityIdentifierLoginAttemptHistory, "LoginAttemptHistory", writer, context);
			}
			var childEntityIdentifierEmployeePresence = GetMarkedChildIdentifier(entityIdentifier, "EmployeePresence", context);
			if (childEntityIdentifierEmployeePresence != null)
			{ 
				context.GetExporterInstance(childEntityIdentifierEmployeePresence.Type).Write(childEntityIdentifierEmployeePresence, "EmployeePresence", writer, context);
			}
			foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "GrantedEmployeeDataAuthorizations", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "GrantedEmployeeDataAuthorizations", writer, context);
			}
		}
            
		///<summary>
		///Mark dependencies
		///</summary>
		public override void MarkDependencies(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// A user contributes no dependencies beyond those of the shared element.
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		///<summary>
		///Mark child entities
		///</summary>
		public override void MarkChildren(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// For each relationship the child is first marked with its own exporter, including
			// that child's own children, and then recorded under the relationship name. That
			// record is the only route by which WriteXmiObjectElements later finds it.
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
			foreach (var childEntityIdentifier in GetChildElementNotificationsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "ElementNotifications", childEntityIdentifier, context);
			}
			// A null identifier here covers both an excluded relationship and a user without a
			// newsfeed, and nothing is marked in either case.
			var childEntityIdentifierNewsfeed = GetChildNewsfeedIdentifier(entity, context);
			if (childEntityIdentifierNewsfeed != null)
			{ 
				context.GetExporterInstance(childEntityIdentifierNewsfeed.Type).MarkForExportWithChildren(childEntityIdentifierNewsfeed, context);
				AddMarkedChildEntity(entityIdentifier, "Newsfeed", childEntityIdentifierNewsfeed, context);
			}
			// Same mark-then-record sequence; the helper decides which tokens, if any, reach this
			// loop.
			foreach (var childEntityIdentifier in GetChildPersonalAccessTokensIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "PersonalAccessTokens", childEntityIdentifier, context);
			}
			foreach (var childEntityIdentifier in GetChildAuthenticatedClientsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "AuthenticatedClients", childEntityIdentifier, context);
			}
			foreach (var childEntityIdentifier in GetChildPasswordHistoryIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "PasswordHistory", childEntityIdentifier, context);
			}
			// Single child again: marked and recorded only when the helper returns an identifier.
			var childEntityIdentifierLoginAttemptHistory = GetChildLoginAttemptHistoryIdentifier(entity, context);
			if (childEntityIdentifierLoginAttemptHistory != null)
			{ 
				context.GetExporterInstance(childEntityIdentifierLoginAttemptHistory.Type).MarkForExportWithChildren(childEntityIdentifierLoginAttemptHistory, context);
				AddMarkedChildEntity(entityIdentifier, "LoginAttemptHistory", childEntityIdentifierLoginAttemptHistory, context);
			}
			var childEntityIdentifierEmployeePresence = GetChildEmployeePresenceIdentifier(entity, context);
			if (childEntityIdentifierEmployeePresence != null)
			{ 
				context.GetExporterInstance(childEntityIdentifierEmployeePresence.Type).MarkForExportWithChildren(childEntityIdentifierEmployeePresence, context);
				AddMarkedChildEntity(entityIdentifier, "EmployeePresence", childEntityIdentifierEmployeePresence, context);
			}
			// Last relationship; the marking order here matches the writing order in
			// WriteXmiObjectElements.
			foreach (var childEntityIdentifier in GetChildGrantedEmployeeDataAuthorizationsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "GrantedEmployeeDataAuthorizations", childEntityIdentifier, context);
			}
		}

		///<summary>
		///Get UUID
		///</summary>
		public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			// All three identifier strings (UUID, OUID, CUID) come from the shared element
			// exporter, so a user is identified the same way as any element.
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		///<summary>
		///Get OUID
		///</summary>
		public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		///<summary>
		///Get CUID
		///</summary>
		public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		///<summary>
		///Get revision ID for entity.
		///</summary>
		public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{			
			// The last revision is loaded through the context's NHibernate session, so the method
			// depends on that session being usable during export.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{ 
				return lastRevision.DatabaseUserRevisionPointId;
			} 
			// -1 marks a user with no revision; real revision point ids come only from the branch
			// above.
			return -1;
		}
		/// <summary>
		/// Returns an empty sequence when ExportChildEntities excludes the relationship. Otherwise
		/// it walks the notifications, skips ids the context asks to ignore, and builds identifiers
		/// from the runtime type and EntityManager.GetIdentifier. With three notifications and one
		/// ignored id, two identifiers come back.
		/// </summary>
		IEnumerable<EntityIdentifier> GetChildElementNotificationsIdentifiers(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "ElementNotifications", context))
				return Enumerable.Empty<EntityIdentifier>();
				
			// This predicate accepts every item, so only the ignore list below filters the
			// notifications.
			Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ElementNotification, bool> predicate =
				(childEntityInstance) => true;

			// Results are collected into a list right away rather than yielded lazily, so the set
			// is fixed when the method returns.
			var identifiers = new Collection<EntityIdentifier>();
			foreach (var childEntityInstance in entity.ElementNotifications.Where(predicate))
			{
				// The ignore key qualifies the relationship with its owner type,
				// "DatabaseUser.ElementNotifications", and the check is made per child id.
				if (context.IgnoreChildByExport("DatabaseUser.ElementNotifications", childEntityInstance.Id))
					continue;
					
				var entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(entityIdentifier);
			}
			return identifiers;
		}
		/// <summary>
		/// Returns null both when the relationship is excluded and when the user has no newsfeed;
		/// callers treat the two cases alike.
		/// </summary>
		EntityIdentifier GetChildNewsfeedIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			if (!ExportChildEntity(entity, "Newsfeed", context))
				return null;
				
			var childEntityInstance = entity.Newsfeed;
			if (childEntityInstance == null)
				return null;
								
			return new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
		}
		/// <summary>
		/// Follows the same gate, filter, ignore-list and identifier steps as the notification
		/// helper, applied to PersonalAccessTokens.
		/// </summary>
		IEnumerable<EntityIdentifier> GetChildPersonalAccessTokensIdentifiers(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "PersonalAccessTokens", context))
				return Enumerable.Empty<EntityIdentifier>();

			Func<Ixtevo.Objectif.Components.EntityComponent.Entities.AccessToken, bool> predicate =
				(childEntityInstance) => true;
			predicate = (childEntityInstance) => false;

			var identifiers = new Collection<EntityIdentifier>();
			foreach (var childEntityInstance in entity.PersonalAccessTokens.Where(predicate))
			{
				// Ignore key for tokens is "DatabaseUser.PersonalAccessTokens".
				if (context.IgnoreChildByExport("DatabaseUser.PersonalAccessTokens", childEntityInstance.Id))
					continue;
					
				var entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(entityIdentifier);
			}
			return identifiers;
		}
		/// <summary>
		/// Authenticated clients pass an always-true predicate, so only the relationship gate and
		/// the "DatabaseUser.AuthenticatedClients" ignore list limit the result.
		/// </summary>
		IEnumerable<EntityIdentifier> GetChildAuthenticatedClientsIdentifiers(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "AuthenticatedClients", context))
				return Enumerable.Empty<EntityIdentifier>();
				
			Func<Ixtevo.Objectif.Components.EntityComponent.Entities.AuthenticatedClient, bool> predicate =
				(childEntityInstance) => true;

			var identifiers = new Collection<EntityIdentifier>();
			foreach (var childEntityInstance in entity.AuthenticatedClients.Where(predicate))
			{
				if (context.IgnoreChildByExport("DatabaseUser.AuthenticatedClients", childEntityInstance.Id))
					continue;
					
				var entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(entityIdentifier);
			}
			return identifiers;
		}
		/// <summary>
		/// Password history entries are filtered by the relationship gate and the
		/// "DatabaseUser.PasswordHistory" ignore key; an empty history yields an empty list.
		/// </summary>
		IEnumerable<EntityIdentifier> GetChildPasswordHistoryIdentifiers(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "PasswordHistory", context))
				return Enumerable.Empty<EntityIdentifier>();
				
			Func<Ixtevo.Objectif.Components.EntityComponent.Entities.PasswordHistory, bool> predicate =
				(childEntityInstance) => true;

			var identifiers = new Collection<EntityIdentifier>();
			foreach (var childEntityInstance in entity.PasswordHistory.Where(predicate))
			{
				if (context.IgnoreChildByExport("DatabaseUser.PasswordHistory", childEntityInstance.Id))
					continue;
					
				var entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(entityIdentifier);
			}
			return identifiers;
		}
		/// <summary>
		/// Single-child helper: null when the relationship is excluded or no login attempt history
		/// exists, otherwise an identifier built from the runtime type.
		/// </summary>
		EntityIdentifier GetChildLoginAttemptHistoryIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			if (!ExportChildEntity(entity, "LoginAttemptHistory", context))
				return null;
				
			var childEntityInstance = entity.LoginAttemptHistory;
			if (childEntityInstance == null)
				return null;
								
			return new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
		}
		/// <summary>
		/// Same single-child pattern for EmployeePresence; the ignore list is not consulted for
		/// single children, only the ExportChildEntity gate.
		/// </summary>
		EntityIdentifier GetChildEmployeePresenceIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			if (!ExportChildEntity(entity, "EmployeePresence", context))
				return null;
				
			var childEntityInstance = entity.EmployeePresence;
			if (childEntityInstance == null)
				return null;
								
			return new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
		}
		/// <summary>
		/// Granted authorizations use the collection pattern with the
		/// "DatabaseUser.GrantedEmployeeDataAuthorizations" ignore key and an always-true
		/// predicate.
		/// </summary>
		IEnumerable<EntityIdentifier> GetChildGrantedEmployeeDataAuthorizationsIdentifiers(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "GrantedEmployeeDataAuthorizations", context))
				return Enumerable.Empty<EntityIdentifier>();
				
			Func<Ixtevo.Objectif.Components.EntityComponent.Entities.EmployeeDataAuthorization, bool> predicate =
				(childEntityInstance) => true;

			var identifiers = new Collection<EntityIdentifier>();
			foreach (var childEntityInstance in entity.GrantedEmployeeDataAuthorizations.Where(predicate))
			{
				if (context.IgnoreChildByExport("DatabaseUser.GrantedEmployeeDataAuthorizations", childEntityInstance.Id))
					continue;
					
				// Each identifier pairs the child's runtime type with its export identifier, which
				// is what MarkChildren and the write pass use to find the right exporter.
				var entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(entityIdentifier);
			}
			return identifiers;
		}
	}
}
#pragma warning restore 612,618
