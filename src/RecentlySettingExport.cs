/*
 * Exports RecentlySetting entities to XMI through the numbered steps that EntityExportBase drives
 * with a shared ExportContext. In the marking phase, MarkDependencies marks the owning
 * SettingGroup and records this setting as that group's marked child under RecentlySettings. It
 * also marks the two referenced elements. In the writing phase, scalar values and references are
 * written as attributes, and the setting itself is written nested inside its group by
 * SettingGroupExport. The reference attributes and the dependency marking use the same
 * ExportReferenceEntity check, so a referenced element whose id is written is also marked for
 * export.
 */
using System;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using XmiExportImport = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class RecentlySettingExport:EntityExportBase<RecentlySetting, ExportContext>
	{
		// 1. Step
		public override void WriteXmiValueAttributes(RecentlySetting entity, System.Xml.XmlWriter writer, ExportContext context)
		{
			  // The Utc mode makes XmlConvert convert a local time to UTC and end the text with a
			  // Z, so importers must read SettingTime back as UTC.
			  writer.WriteAttributeString("SettingTime", System.Xml.XmlConvert.ToString(entity.SettingTime, System.Xml.XmlDateTimeSerializationMode.Utc));   
     	      // XmlConvert writes booleans as lowercase "true" or "false" whatever the current
     	      // culture is.
     	      writer.WriteAttributeString("IsDefaultSetting", System.Xml.XmlConvert.ToString(entity.IsDefaultSetting));   
     	      // Enum text comes from the context's shared converter, so this value is spelled the
     	      // same way as the enums written by other exporters.
     	      writer.WriteAttributeString("PatternExecutionKind", context.XmlEnumConvert.ToString(entity.PatternExecutionKind));   
        }

		// 2. Step
		public override void WriteXmiReferenceAttributes(RecentlySetting entity, System.Xml.XmlWriter writer, ExportContext context)
		{
            // Each reference attribute is written only when the context allows this member and the
            // reference is set; otherwise the attribute is left out rather than written empty. The
            // id comes from the shared element exporter, so it matches the id that the element is
            // given where it is defined.
            if (this.ExportReferenceEntity(entity, RecentlySetting.SettingContextElement_MemberName, context))
            {
                if (entity.SettingContextElement != null)
                {
                    writer.WriteAttributeString("SettingContextElement", context.IElementExportInstance.GetXmiId(entity.SettingContextElement, context));
                }
            }
            // Same check as above, applied to the second reference, which is independent of the
            // first.
            if (this.ExportReferenceEntity(entity, RecentlySetting.RecentlySettingElement_MemberName, context))
            {
                if (entity.RecentlySettingElement != null)
                {
                    writer.WriteAttributeString("RecentlySettingElement", context.IElementExportInstance.GetXmiId(entity.RecentlySettingElement, context));
                }
            }
        }
		// 3. Step
		public override void WriteFileStreamReferences(RecentlySetting entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{

		}

		// 4. Step
		public override void WriteFileStreams(RecentlySetting entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
		{

		}

		// 5. Step
		public override void WriteXmiObjectElements(RecentlySetting entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
		{
       
		}
		// 6. Step
		public override void MarkDependencies(RecentlySetting entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
            // The owning group is turned into an identifier from its runtime type and its
            // EntityManager identifier for this context.
            var parentSettingGroup = GetParentSettingGroupIdentifier(entity,context);
            // After the group is marked, this setting is recorded under the group's
            // RecentlySettings member. That record is the list which SettingGroupExport reads in
            // its object-element step to write the setting nested inside the group.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentSettingGroup.Type).MarkForExport(parentSettingGroup, context);
            this.AddMarkedChildEntity(parentSettingGroup, SettingGroup.RecentlySettings_MemberName, entityIdentifier, context);

			// This helper returns null when ExportReferenceEntity excludes the member or the
			// reference is unset. So only a reference that WriteXmiReferenceAttributes would write
			// gets marked here.
			var associatedSettingContextElement = this.GetAssociatedSettingContextElementIdentifier(entity, context);
            if (associatedSettingContextElement != null)
            {
                context.GetExporterInstance(associatedSettingContextElement.Type).MarkForExport(associatedSettingContextElement, context);
            }

			
			// Same pattern as above for the second reference, so both mark and write decisions
			// stay in step.
			var associatedRecentlySettingElement = this.GetAssociatedRecentlySettingElementIdentifier(entity, context);
            if (associatedRecentlySettingElement != null)
            {
                context.GetExporterInstance(associatedRecentlySettingElement.Type).MarkForExport(associatedRecentlySettingElement, context);
            }

		}


		// 7. Step
		public override void MarkChildren(RecentlySetting entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			  
		}
		

		/// <summary>
		/// Identifier values are formatted through XmlConvert, so the text does not depend on the
		/// current culture; GetOuid and GetCuid do the same.
		/// </summary>
		public override string GetUuid(RecentlySetting entity, ExportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Uuid);
		}
		/// <summary>
		/// Returns null when the setting has no SettingGroup; otherwise it pairs the group's
		/// runtime type with the identifier EntityManager assigns for this context.
		/// </summary>
		private static EntityIdentifier GetParentSettingGroupIdentifier(RecentlySetting entity, ExportContext context)
		{
			var parentSettingGroup = entity.SettingGroup;
            if (parentSettingGroup != null)
            {
                return new EntityIdentifier(parentSettingGroup.GetType(), XmiExportImport.EntityManager.GetIdentifier(parentSettingGroup, context));
            }
            return null;
        }
		
		public override string GetOuid(RecentlySetting entity, ExportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Ouid);
		}
		
		/// <summary>
		/// Uses the same ExportReferenceEntity check as the write step, so the set of marked
		/// references equals the set of written references.
		/// </summary>
		private EntityIdentifier GetAssociatedSettingContextElementIdentifier(RecentlySetting entity, ExportContext context)
		{
            if (!this.ExportReferenceEntity(entity, RecentlySetting.SettingContextElement_MemberName, context))
            {
                return null;
            }
            var associatedEntity = entity.SettingContextElement;
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), XmiExportImport.EntityManager.GetIdentifier(associatedEntity, context));
		}
        
		public override string GetCuid(RecentlySetting entity, ExportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Cuid);
		}
		
		/// <summary>
		/// Mirrors the helper above for RecentlySettingElement, with the same check and the same
		/// null results.
		/// </summary>
		private EntityIdentifier GetAssociatedRecentlySettingElementIdentifier(RecentlySetting entity, ExportContext context)
		{
            if (!this.ExportReferenceEntity(entity, RecentlySetting.RecentlySettingElement_MemberName, context))
            {
                return null;
            }
            var associatedEntity = entity.RecentlySettingElement;
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), XmiExportImport.EntityManager.GetIdentifier(associatedEntity, context));
		}
        
		public override long GetLastRevisionId(RecentlySetting entity, ExportContext context)
		{
			// Looks up the newest revision through the context's NHibernate session. An entity
			// without any revision yields -1 instead of a revision point id.
			var rev = RecentlySettingRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (rev != null)
			{
				return rev.RecentlySettingRevisionPointId;
			}
			return -1;        
		}
	}
}
