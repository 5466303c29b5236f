/*
 * Writes a ProjectUser as an XMI element by first running the shared IElement exporter from the
 * context for each step and then adding the ProjectUser's own attributes, user reference and child
 * elements. Export runs in two phases that share state through the context: MarkDependencies and
 * MarkChildren choose which related entities are exported and record each child under a role name
 * with AddMarkedChildEntity. WriteXmiObjectElements later reads those records back by the same
 * role names, so it writes only children recorded during marking. The role strings in both phases
 * must match exactly. Each related entity is exported by the exporter that the context returns for
 * the entity's runtime type.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Runtime.CompilerServices;
using System.Collections;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{

	public class ProjectUserExport : EntityExportBase<ProjectUser, ExportContext>
	{
		#region Synchron Methods

		/// <summary>
		/// The inherited IElement attributes are written first, then ProjectUser's own. Booleans go
		/// through XmlConvert, so they appear as "true" or "false". RootPath, Note and LastLogin
		/// are optional: each needs ExportProperty's permission and a non-null value. Every other
		/// attribute here is always written.
		/// </summary>
		public override void WriteXmiValueAttributes(ProjectUser entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			#region XmiAttribute IsDisabled
			writer.WriteAttributeString("IsDisabled", XmlConvert.ToString(entity.IsDisabled));
			#endregion
			#region XmiAttribute Rights
			writer.WriteAttributeString("Rights", XmlConvert.ToString(entity.Rights));
			#endregion
			#region XmiAttribute LastLogin
			// A null LastLogin leaves the attribute out entirely, so the reader sees no attribute
			// rather than an empty one. An empty string passes this check and is written as an
			// empty attribute.
			if (ExportProperty("LastLogin", context) && entity.LastLogin != null)
			{
				writer.WriteAttributeString("LastLogin", entity.LastLogin);
			}
			#endregion
			#region XmiAttribute IsActive
			writer.WriteAttributeString("IsActive", XmlConvert.ToString(entity.IsActive));
			#endregion
			#region XmiAttribute IsProjectAdministrator
			writer.WriteAttributeString("IsProjectAdministrator", XmlConvert.ToString(entity.IsProjectAdministrator));
			#endregion
			#region XmiAttribute RootPath
			if (ExportProperty("RootPath", context) && entity.RootPath != null)
			{
				writer.WriteAttributeString("RootPath", entity.RootPath);
			}
			#endregion
			#region XmiAttribute Note
			if (ExportProperty("Note", context) && entity.Note != null)
			{
				writer.WriteAttributeString("Note", entity.Note);
			}
			#endregion
			#region XmiAttribute InternalHourlyRateDefault
			// The two hourly rate defaults and ExportImportRights are converted with the context's
			// XmlEnumConvert rather than XmlConvert, so their text form depends on that converter.
			writer.WriteAttributeString("InternalHourlyRateDefault", context.XmlEnumConvert.ToString(entity.InternalHourlyRateDefault));
			#endregion
			#region XmiAttribute ExternalHourlyRateDefault
			writer.WriteAttributeString("ExternalHourlyRateDefault", context.XmlEnumConvert.ToString(entity.ExternalHourlyRateDefault));
			#endregion
			#region XmiAttribute ExportImportRights
			writer.WriteAttributeString("ExportImportRights", context.XmlEnumConvert.ToString(entity.ExportImportRights));
			#endregion
			#region XmiAttribute OverrideExportImportRights
			writer.WriteAttributeString("OverrideExportImportRights", XmlConvert.ToString(entity.OverrideExportImportRights));
			#endregion
		}

		/// <summary>
		/// The user is stored only as a reference attribute holding its XMI id, not as a nested
		/// element. MarkDependencies marks that user for export so the id can be resolved.
		/// </summary>
		public override void WriteXmiReferenceAttributes(ProjectUser entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			#region XmiAttribute User
			writer.WriteAttributeString("User", context.UserExportInstance.GetXmiId(entity.User, context));
			#endregion
		}

		/// <summary>
		/// ProjectUser adds no file stream references of its own and only passes the call to the
		/// IElement exporter.
		/// </summary>
		public override void WriteFileStreamReferences(ProjectUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// The same applies to file stream content: this method only delegates.
		/// </summary>
		public override void WriteFileStreams(ProjectUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Child elements follow the IElement ones in a fixed order: Calendars, SettingGroups,
		/// ViewGroupUserRelationships, HourlyRates, ElementAccessHistory, ProjectUserAccessRights,
		/// ConfigurableAiAssistantUserPrompts. This is the same order MarkChildren uses. Each child
		/// is written by the exporter for its recorded type, with the role name passed along.
		/// </summary>
		public override void WriteXmiObjectElements(ProjectUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			foreach (EntityIdentifier childEntityIdentifierInstance in GetMarkedChildrenIdentifiers(entityIdentifier, "Calendars", context))
			{
				context.GetExporterInstance(childEntityIdentifierInstance.Type).Write(childEntityIdentifierInstance, "Calendars", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifierInstance in GetMarkedChildrenIdentifiers(entityIdentifier, "SettingGroups", context))
			{
				context.GetExporterInstance(childEntityIdentifierInstance.Type).Write(childEntityIdentifierInstance, "SettingGroups", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifierInstance in GetMarkedChildrenIdentifiers(entityIdentifier, "ViewGroupUserRelationships", context))
			{
				context.GetExporterInstance(childEntityIdentifierInstance.Type).Write(childEntityIdentifierInstance, "ViewGroupUserRelationships", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifierInstance in GetMarkedChildrenIdentifiers(entityIdentifier, "HourlyRates", context))
			{
				context.GetExporterInstance(childEntityIdentifierInstance.Type).Write(childEntityIdentifierInstance, "HourlyRates", writer, context);
			}
			// Single-valued roles come back as one identifier, or null when nothing was recorded
			// under that role, and are then skipped.
			EntityIdentifier ElementAccessHistoryChildEntityIdentifierInstance = GetMarkedChildIdentifier(entityIdentifier, "ElementAccessHistory", context);
			if (ElementAccessHistoryChildEntityIdentifierInstance != null)
			{
				context.GetExporterInstance(ElementAccessHistoryChildEntityIdentifierInstance.Type).Write(ElementAccessHistoryChildEntityIdentifierInstance, "ElementAccessHistory", writer, context);
			}
			EntityIdentifier ProjectUserAccessRightsChildEntityIdentifierInstance = GetMarkedChildIdentifier(entityIdentifier, "ProjectUserAccessRights", context);
			if (ProjectUserAccessRightsChildEntityIdentifierInstance != null)
			{
				context.GetExporterInstance(ProjectUserAccessRightsChildEntityIdentifierInstance.Type).Write(ProjectUserAccessRightsChildEntityIdentifierInstance, "ProjectUserAccessRights", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifierInstance in GetMarkedChildrenIdentifiers(entityIdentifier, "ConfigurableAiAssistantUserPrompts", context))
			{
				context.GetExporterInstance(childEntityIdentifierInstance.Type).Write(childEntityIdentifierInstance, "ConfigurableAiAssistantUserPrompts", writer, context);
			}
		}

		/// <summary>
		/// The user is marked with MarkForExport, not MarkForExportWithChildren, and is not
		/// recorded as a marked child. It is therefore exported elsewhere and only referenced from
		/// this element, and its own children are not pulled in here.
		/// </summary>
		public override void MarkDependencies(ProjectUser entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// This is null when the ProjectUser has no user, and then nothing extra is marked.
			EntityIdentifier associatedUserEntityIdentifierInstance = GetAssociatedUserIdentifier(entity, context);
			if (associatedUserEntityIdentifierInstance != null)
			{
				context.GetExporterInstance(associatedUserEntityIdentifierInstance.Type).MarkForExport(associatedUserEntityIdentifierInstance, context);
			}
		}

		/// <summary>
		/// Each child is marked with MarkForExportWithChildren, so its own children are marked in
		/// turn through that child's exporter. It is then recorded under its role so
		/// WriteXmiObjectElements can find it. A role that ExportChildEntity or ExportChildEntities
		/// rejects yields no identifiers, so nothing is marked or recorded for it.
		/// </summary>
		public override void MarkChildren(ProjectUser entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
			foreach (EntityIdentifier childEntityIdentifierInstance in GetChildCalendarsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifierInstance.Type).MarkForExportWithChildren(childEntityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "Calendars", childEntityIdentifierInstance, context);
			}
			foreach (EntityIdentifier childEntityIdentifierInstance in GetChildSettingGroupsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifierInstance.Type).MarkForExportWithChildren(childEntityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "SettingGroups", childEntityIdentifierInstance, context);
			}
			foreach (EntityIdentifier childEntityIdentifierInstance in GetChildViewGroupUserRelationshipsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifierInstance.Type).MarkForExportWithChildren(childEntityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "ViewGroupUserRelationships", childEntityIdentifierInstance, context);
			}
			foreach (EntityIdentifier childEntityIdentifierInstance in GetChildHourlyRatesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifierInstance.Type).MarkForExportWithChildren(childEntityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "HourlyRates", childEntityIdentifierInstance, context);
			}
			EntityIdentifier elementAccessHistoryChildEntityIdentifierInstance = GetChildElementAccessHistoryIdentifier(entity, context);
			if (elementAccessHistoryChildEntityIdentifierInstance != null)
			{
				context.GetExporterInstance(elementAccessHistoryChildEntityIdentifierInstance.Type).MarkForExportWithChildren(elementAccessHistoryChildEntityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "ElementAccessHistory", elementAccessHistoryChildEntityIdentifierInstance, context);
			}
			EntityIdentifier projectUserAccessRightsChildEntityIdentifierInstance = GetChildProjectUserAccessRightsIdentifier(entity, context);
			if (projectUserAccessRightsChildEntityIdentifierInstance != null)
			{
				context.GetExporterInstance(projectUserAccessRightsChildEntityIdentifierInstance.Type).MarkForExportWithChildren(projectUserAccessRightsChildEntityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "ProjectUserAccessRights", projectUserAccessRightsChildEntityIdentifierInstance, context);
			}
			foreach (EntityIdentifier childEntityIdentifierInstance in GetChildConfigurableAiAssistantUserPromptsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifierInstance.Type).MarkForExportWithChildren(childEntityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "ConfigurableAiAssistantUserPrompts", childEntityIdentifierInstance, context);
			}
		}

		/// <summary>
		/// The UUID, OUID and CUID all come unchanged from the IElement exporter.
		/// </summary>
		public override string GetUuid(ProjectUser entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(ProjectUser entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ProjectUser entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// The revision is loaded through the context's NHibernate session. The result is that
		/// revision's ProjectUserRevisionPointId, or -1 when the entity has no revision yet.
		/// </summary>
		public override long GetLastRevisionId(ProjectUser entity, ExportContext context)
		{
			ProjectUserRevision lastRev = entity.GetLastRevision(context.NHibernateSession);
			if (lastRev != null) {
				return lastRev.ProjectUserRevisionPointId;
			}
			return -1;
		}

		/// <summary>
		/// This builds the identifier list for the Calendars role and returns an empty sequence
		/// when ExportChildEntities declines that role. The list is filled eagerly, so later
		/// changes to entity.Calendars do not affect what was returned. The SettingGroups,
		/// ViewGroupUserRelationships, HourlyRates and ConfigurableAiAssistantUserPrompts helpers
		/// follow the same pattern, each with its own role name and ignore key.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildCalendarsIdentifiers(ProjectUser entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "Calendars", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}
			// The filter accepts every child, so only IgnoreChildByExport can drop an item from
			// the collection.
			Func<Calendar, bool> filterCondition = (childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
			foreach (Calendar childEntityInstance in entity.Calendars.Where(filterCondition))
			{
				// The ignore key is "ProjectUser." followed by the role name, matched against the
				// child's Id. For example, a calendar with an Id listed under
				// "ProjectUser.Calendars" is skipped, while other calendars are kept.
				if (!context.IgnoreChildByExport("ProjectUser.Calendars", childEntityInstance.Id))
				{
					// The identifier records the child's runtime type from GetType. MarkChildren
					// and WriteXmiObjectElements use that type to pick the exporter.
					EntityIdentifier childEntityIdentifier = new EntityIdentifier((childEntityInstance).GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					childEntityIdentifiers.Add(childEntityIdentifier);
				}
			}
			return childEntityIdentifiers;
		}

		/// <summary>
		/// Same pattern for SettingGroups, with the ignore key "ProjectUser.SettingGroups".
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildSettingGroupsIdentifiers(ProjectUser entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "SettingGroups", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}
			Func<SettingGroup, bool> filterCondition = (childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
			foreach (SettingGroup childEntityInstance in entity.SettingGroups.Where(filterCondition))
			{
				if (!context.IgnoreChildByExport("ProjectUser.SettingGroups", childEntityInstance.Id))
				{
					EntityIdentifier childEntityIdentifier = new EntityIdentifier((childEntityInstance).GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					childEntityIdentifiers.Add(childEntityIdentifier);
				}
			}
			return childEntityIdentifiers;
		}

		/// <summary>
		/// Same pattern for ViewGroupUserRelationships, with the ignore key
		/// "ProjectUser.ViewGroupUserRelationships".
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildViewGroupUserRelationshipsIdentifiers(ProjectUser entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "ViewGroupUserRelationships", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}
			Func<ViewGroupUserRelationship, bool> filterCondition = (childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
			foreach (ViewGroupUserRelationship childEntityInstance in entity.ViewGroupUserRelationships.Where(filterCondition))
			{
				if (!context.IgnoreChildByExport("ProjectUser.ViewGroupUserRelationships", childEntityInstance.Id))
				{
					EntityIdentifier childEntityIdentifier = new EntityIdentifier((childEntityInstance).GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					childEntityIdentifiers.Add(childEntityIdentifier);
				}
			}
			return childEntityIdentifiers;
		}

		/// <summary>
		/// This returns null when the ProjectUser has no user. Unlike the child helpers, no
		/// ExportChildEntity check or ignore list applies to the user.
		/// </summary>
		private EntityIdentifier GetAssociatedUserIdentifier(ProjectUser entity, ExportContext context)
		{
			var associatedUserInstance = entity.User;
			if (associatedUserInstance != null)
			{
				return new EntityIdentifier(associatedUserInstance.GetType(), EntityManager.GetIdentifier(associatedUserInstance, context));
			}
			return null;
		}

		/// <summary>
		/// Same pattern for HourlyRates, with the ignore key "ProjectUser.HourlyRates".
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildHourlyRatesIdentifiers(ProjectUser entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "HourlyRates", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}
			Func<HourlyRate, bool> filterCondition = (childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
			foreach (HourlyRate childEntityInstance in entity.HourlyRates.Where(filterCondition))
			{
				if (!context.IgnoreChildByExport("ProjectUser.HourlyRates", childEntityInstance.Id))
				{
					EntityIdentifier childEntityIdentifier = new EntityIdentifier((childEntityInstance).GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					childEntityIdentifiers.Add(childEntityIdentifier);
				}
			}
			return childEntityIdentifiers;
		}

		/// <summary>
		/// Single-valued roles are checked with ExportChildEntity, not ExportChildEntities. The
		/// result is null either when the role is declined or when the entity has no
		/// ElementAccessHistory, and callers treat both cases the same. No IgnoreChildByExport
		/// check applies to this child.
		/// </summary>
		private EntityIdentifier GetChildElementAccessHistoryIdentifier(ProjectUser entity, ExportContext context)
		{
			if (!ExportChildEntity(entity, "ElementAccessHistory", context))
			{
				return null;
			}
			var childEntityInstance = entity.ElementAccessHistory;
			if (childEntityInstance != null)
			{
				return new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
			}
			return null;
		}

		/// <summary>
		/// Same as the ElementAccessHistory helper but for the ProjectUserAccessRights child. Null
		/// means the role was declined or the child is missing.
		/// </summary>
		private EntityIdentifier GetChildProjectUserAccessRightsIdentifier(ProjectUser entity, ExportContext context)
		{
			if (!ExportChildEntity(entity, "ProjectUserAccessRights", context))
			{
				return null;
			}
			var childEntityInstance = entity.ProjectUserAccessRights;
			if (childEntityInstance != null)
			{
				return new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
			}
			return null;
		}

		/// <summary>
		/// Same list pattern for ConfigurableAiAssistantUserPrompts, with the ignore key
		/// "ProjectUser.ConfigurableAiAssistantUserPrompts".
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildConfigurableAiAssistantUserPromptsIdentifiers(ProjectUser entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "ConfigurableAiAssistantUserPrompts", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}
			Func<ConfigurableAiAssistantUserPrompts, bool> filterCondition = (childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
			foreach (ConfigurableAiAssistantUserPrompts childEntityInstance in entity.ConfigurableAiAssistantUserPrompts.Where(filterCondition))
			{
				if (!context.IgnoreChildByExport("ProjectUser.ConfigurableAiAssistantUserPrompts", childEntityInstance.Id))
				{
					EntityIdentifier childEntityIdentifier = new EntityIdentifier((childEntityInstance).GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					childEntityIdentifiers.Add(childEntityIdentifier);
				}
			}
			return childEntityIdentifiers;
		}
		#endregion
	}
}
