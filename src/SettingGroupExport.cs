/*
 * Exports SettingGroup entities to XMI and writes their RecentlySetting children nested inside
 * them. In the marking phase, MarkDependencies handles each of the four possible owners
 * (Organization, Project, ProjectUser, User) that is set: it marks the owner and records the group
 * as that owner's marked child. It also marks the referenced Element. MarkChildren marks each
 * eligible recently setting together with its own children and records it under RecentlySettings.
 * In the writing phase, WriteXmiObjectElements reads those records back and hands each child to
 * its exporter, so a setting is written only if it was recorded during marking. That record can be
 * made here or by RecentlySettingExport registering itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using XmiExportImport = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class SettingGroupExport:EntityExportBase<SettingGroup, ExportContext>
	{
		// 1. Step
		public override void WriteXmiValueAttributes(SettingGroup entity, System.Xml.XmlWriter writer, ExportContext context)
		{
			  // This enum is the only value attribute, and its text comes from the context's
			  // shared converter.
			  writer.WriteAttributeString("LastPatternExecutionKind", context.XmlEnumConvert.ToString(entity.LastPatternExecutionKind));   
        }

		// 2. Step
		public override void WriteXmiReferenceAttributes(SettingGroup entity, System.Xml.XmlWriter writer, ExportContext context)
		{
            // Element is written only when the context allows the member and the element is set,
            // using the id the shared element exporter assigns.
            if (this.ExportReferenceEntity(entity, SettingGroup.Element_MemberName, context))
            {
                if (entity.Element != null)
                {
                    writer.WriteAttributeString("Element", context.IElementExportInstance.GetXmiId(entity.Element, context));
                }
            }
        }
		// 3. Step
		public override void WriteFileStreamReferences(SettingGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{

		}

		// 4. Step
		public override void WriteFileStreams(SettingGroup entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
		{

		}

		// 5. Step
		public override void WriteXmiObjectElements(SettingGroup entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
		{
			//RecentlySettings = RecentlySetting
			foreach(EntityIdentifier childEntityId in this.GetMarkedChildrenIdentifiers(entityIdentifier, SettingGroup.RecentlySettings_MemberName, context))
			{
				// Children come from the marked-child list built during marking, not from
				// entity.RecentlySettings, so settings rejected by ExportChildEntities or
				// IgnoreChildByExport are not written. Each one is written by the exporter for its
				// runtime type, and the member name is passed along with it.
				context.GetExporterInstance(childEntityId.Type).Write(childEntityId, SettingGroup.RecentlySettings_MemberName, writer, context);
			} 
		}
		// 6. Step
		public override void MarkDependencies(SettingGroup entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
            // The four owner checks are independent. Each owner that is set raises HasParent, is
            // marked, and receives this group under its own SettingGroups member. If no owner is
            // set, HasParent is left as it was.
            var parentOrganization = GetParentParentAsOrganizationIdentifier(entity,context);
            if (parentOrganization != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentOrganization.Type).MarkForExport(parentOrganization, context);
                this.AddMarkedChildEntity(parentOrganization, Organization.SettingGroups_MemberName, entityIdentifier, context);
            }
            
            var parentProject = GetParentParentAsProjectIdentifier(entity,context);
            if (parentProject != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentProject.Type).MarkForExport(parentProject, context);
                this.AddMarkedChildEntity(parentProject, Project.SettingGroups_MemberName, entityIdentifier, context);
            }
            
            var parentProjectUser = GetParentParentAsProjectUserIdentifier(entity,context);
            if (parentProjectUser != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentProjectUser.Type).MarkForExport(parentProjectUser, context);
                this.AddMarkedChildEntity(parentProjectUser, ProjectUser.SettingGroups_MemberName, entityIdentifier, context);
            }

            var parentUser = GetParentParentAsUserIdentifier(entity,context);
            if (parentUser != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentUser.Type).MarkForExport(parentUser, context);
                this.AddMarkedChildEntity(parentUser, User.SettingGroups_MemberName, entityIdentifier, context);
            }

			// The Element is marked only under the same check the write step uses, so a written
			// Element id always has a marked target.
			var associatedElement = this.GetAssociatedElementIdentifier(entity, context);
            if (associatedElement != null)
            {
                context.GetExporterInstance(associatedElement.Type).MarkForExport(associatedElement, context);
            }

		}


		// 7. Step
		public override void MarkChildren(SettingGroup entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			  // MarkForExportWithChildren lets each setting pull in its own dependencies,
			  // including its group and referenced elements. Recording the setting under
			  // RecentlySettings is what the write step later iterates.
			  foreach (var childEntityId in this.GetChildRecentlySettingsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityId.Type).MarkForExportWithChildren(childEntityId, context);
                this.AddMarkedChildEntity(entityIdentifier, SettingGroup.RecentlySettings_MemberName, childEntityId, context);
            }
		}
		
		/// <summary>
		/// Builds the list of child settings to mark, applying the member-level check first and
		/// then a per-child check.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildRecentlySettingsIdentifiers(SettingGroup entity, ExportContext context)
		{
			// When the context excludes the RecentlySettings member, an empty sequence is returned
			// and MarkChildren marks nothing.
			if (!this.ExportChildEntities(entity, SettingGroup.RecentlySettings_MemberName, context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // This predicate accepts every child, so the Where call passes the whole collection
            // through.
            Func<RecentlySetting, bool> npred = childEntityInstance => true;
         
			Collection<EntityIdentifier> collection = new Collection<EntityIdentifier>();
            foreach (var childEntity in entity.RecentlySettings.Where(npred))
			{
                // Each child is checked separately, using the key "SettingGroup.RecentlySettings"
                // and its Id. For example, if a group has three settings and the context ignores
                // one, two identifiers are returned.
                if (!context.IgnoreChildByExport("SettingGroup.RecentlySettings", childEntity.Id))
                {
                    var childEntityId = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
                    collection.Add(childEntityId);
                }
			}
			// The result is a filled collection rather than a lazy query, so later changes to
			// entity.RecentlySettings do not change it.
			return collection;
		}

		/// <summary>
		/// Identifier values go through XmlConvert, so their text does not depend on culture;
		/// GetOuid and GetCuid do the same.
		/// </summary>
		public override string GetUuid(SettingGroup entity, ExportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Uuid);
		}
		
		public override string GetOuid(SettingGroup entity, ExportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Ouid);
		}
		
		public override string GetCuid(SettingGroup entity, ExportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Cuid);
		}
		/// <summary>
		/// Returns null when ParentAsOrganization is unset; otherwise it pairs the owner's runtime
		/// type with its EntityManager identifier for this context.
		/// </summary>
		private static EntityIdentifier GetParentParentAsOrganizationIdentifier(SettingGroup entity, ExportContext context)
		{
            var parentOrganization = entity.ParentAsOrganization;
            if (parentOrganization != null)
            {
                return new EntityIdentifier(parentOrganization.GetType(), XmiExportImport.EntityManager.GetIdentifier(parentOrganization, context));
            }
            return null;
        }

		public override long GetLastRevisionId(SettingGroup entity, ExportContext context)
		{
			// Looks up the newest revision through the NHibernate session; a group without
			// revisions yields -1.
			var rev = SettingGroupRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (rev != null)
			{
				return rev.SettingGroupRevisionPointId;
			}
			return -1;        
		}
		/// <summary>
		/// Same as the Organization helper, for ParentAsProject.
		/// </summary>
		private static EntityIdentifier GetParentParentAsProjectIdentifier(SettingGroup entity, ExportContext context)
		{
            var parentProject = entity.ParentAsProject;
            if (parentProject != null)
            {
                return new EntityIdentifier(parentProject.GetType(), XmiExportImport.EntityManager.GetIdentifier(parentProject, context));
            }
            return null;
        }
		/// <summary>
		/// Same as the Organization helper, for ParentAsProjectUser.
		/// </summary>
		private static EntityIdentifier GetParentParentAsProjectUserIdentifier(SettingGroup entity, ExportContext context)
		{
            var parentProjectUser = entity.ParentAsProjectUser;
            if (parentProjectUser != null)
            {
                return new EntityIdentifier(parentProjectUser.GetType(), XmiExportImport.EntityManager.GetIdentifier(parentProjectUser, context));
            }
            return null;
        }
		/// <summary>
		/// Same as the Organization helper, for ParentAsUser.
		/// </summary>
		private static EntityIdentifier GetParentParentAsUserIdentifier(SettingGroup entity, ExportContext context)
		{
            var parentUser = entity.ParentAsUser;
            if (parentUser != null)
            {
                return new EntityIdentifier(parentUser.GetType(), XmiExportImport.EntityManager.GetIdentifier(parentUser, context));
            }
            return null;
        }

		/// <summary>
		/// Returns null when ExportReferenceEntity excludes Element or Element is unset, which
		/// matches the conditions under which WriteXmiReferenceAttributes omits the attribute.
		/// </summary>
		private EntityIdentifier GetAssociatedElementIdentifier(SettingGroup entity, ExportContext context)
		{
            if (!this.ExportReferenceEntity(entity, SettingGroup.Element_MemberName, context))
            {
                return null;
            }
            var associatedEntity = entity.Element;
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), XmiExportImport.EntityManager.GetIdentifier(associatedEntity, context));
		}
        
		
	}
}
