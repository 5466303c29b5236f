/*
 * Exports a login attempt history in two phases. In the marking phase, MarkDependencies registers
 * the history as the "LoginAttemptHistory" child of its database user. MarkChildren marks every
 * login attempt that is not excluded and links each one under "LoginAttempts". In the writing
 * phase, WriteXmiObjectElements reads back the identifiers marked under "LoginAttempts" and has
 * each attempt's exporter write it as a nested element. The relation name must therefore be the
 * same in MarkChildren and WriteXmiObjectElements. The history writes no value or reference
 * attributes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	[SuppressMessage("ReSharper disable UnusedMember.Global;ReSharper disable UnusedParameter.Global", "UnusedMember.Global",
		Justification = "This code is used only via reflection. E.g. in EntityComponent.EntitiesExportImport.ExportContext.GetExporter(Type type)")]
	public class LoginAttemptHistoryExport : EntityExportBase<LoginAttemptHistory, ExportContext>
	{
		public override void WriteXmiValueAttributes(LoginAttemptHistory entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiReferenceAttributes(LoginAttemptHistory entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreamReferences(LoginAttemptHistory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(LoginAttemptHistory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(LoginAttemptHistory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Only children recorded by MarkChildren under "LoginAttempts" are returned here. If
			// MarkChildren added none, no nested elements are written.
			foreach (EntityIdentifier loginAttemptsIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "LoginAttempts", context))
			{
				// Each child's exporter is chosen by its runtime type and writes the child inside
				// the "LoginAttempts" relation of the current element.
				context.GetExporterInstance(loginAttemptsIdentifier.Type).Write(loginAttemptsIdentifier, "LoginAttempts", writer, context);
			}
		}

		public override void MarkDependencies(LoginAttemptHistory entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The database user is required. A null identifier from the helper makes the Type
			// access below throw NullReferenceException.
			EntityIdentifier databaseUserIdentifier = GetParentDatabaseUserIdentifier(entity, context);

			entityIdentifier.HasParent = true;
			context.GetExporterInstance(databaseUserIdentifier.Type).MarkForExport(databaseUserIdentifier, context);
			AddMarkedChildEntity(databaseUserIdentifier, "LoginAttemptHistory", entityIdentifier, context);
		}

		public override void MarkChildren(LoginAttemptHistory entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Each attempt is marked together with its own children, and then linked to this
			// history under the same name that WriteXmiObjectElements reads.
			foreach (EntityIdentifier loginAttemptIdentifier in GetChildLoginAttemptsIdentifiers(entity, context))
			{
				context.GetExporterInstance(loginAttemptIdentifier.Type).MarkForExportWithChildren(loginAttemptIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "LoginAttempts", loginAttemptIdentifier, context);
			}
		}

		private IEnumerable<EntityIdentifier> GetChildLoginAttemptsIdentifiers(LoginAttemptHistory entity, ExportContext context)
		{
			// When ExportChildEntities returns false for "LoginAttempts", an empty sequence is
			// returned and MarkChildren marks nothing.
			if (!ExportChildEntities(entity, "LoginAttempts", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
			// The Where predicate keeps every element, so the only filtering is the
			// IgnoreChildByExport check below.
			foreach (LoginAttempt childEntityInstance in entity.LoginAttempts.Where(childEntityInstance => true))
			{
				// Exclusion is keyed by the qualified relation name
				// "LoginAttemptHistory.LoginAttempts" and the child's Id. A skipped child is
				// neither marked nor written.
				if (context.IgnoreChildByExport("LoginAttemptHistory.LoginAttempts", childEntityInstance.Id))
				{
					continue;
				}
				// The runtime type from GetType chooses the exporter for this child later on.
				EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityIdentifiers.Add(childEntityIdentifier);
			}
			return childEntityIdentifiers;
		}

		public override string GetUuid(LoginAttemptHistory entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(LoginAttemptHistory entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		private static EntityIdentifier GetParentDatabaseUserIdentifier(LoginAttemptHistory entity, ExportContext context)
		{
			DatabaseUser databaseUserEntityInstance = entity.DatabaseUser;

			// The runtime type and the EntityManager key form the parent identifier. When there is
			// no database user, the result is null.
			return databaseUserEntityInstance != null ? new EntityIdentifier(databaseUserEntityInstance.GetType(), EntityManager.GetIdentifier(databaseUserEntityInstance, context)) : null;
		}

		public override string GetCuid(LoginAttemptHistory entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
	}
}
