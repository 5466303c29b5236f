using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent;
using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// ExportImportComponent implementation for EntityComponent TextSnippet
	/// </summary>
	public class TextSnippetExport : EntityExportBase<TextSnippet, ExportContext>
	{
        /// <summary>
        /// Writes the values of an xmi entity element.
        /// </summary>
        public override void WriteXmiValueAttributes(TextSnippet entity, XmlWriter writer, ExportContext context)
        {
			writer.WriteAttributeString("Name", entity.Name);
			writer.WriteAttributeString("Content", entity.Content);
			// XmlConvert writes the position in culture-invariant form, so the import can read it
			// back with XmlConvert.ToInt64.
			writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
		}
			
		/// <summary>
		/// Writes the references of an xmi entity element.
		/// </summary>
		public override void WriteXmiReferenceAttributes(TextSnippet entity, XmlWriter writer, ExportContext context)
		{
            // Handle ContextProject
            if (ExportReferenceEntity(entity, "ContextProject", context))
            {
                // A null project writes no attribute at all. On import, a missing attribute is
                // treated as "no reference".
                if (entity.ContextProject != null)
                {
					// Writes the project's XMI id rather than its database id, so the link can be
					// resolved to the target's entity on import.
					writer.WriteAttributeString("ContextProject", context.ProjectExportInstance.GetXmiId(entity.ContextProject, context));
                }
            }
            
            // Handle ContextOrganization
            if (ExportReferenceEntity(entity, "ContextOrganization", context))
            {
                if (entity.ContextOrganization != null)
                {
					writer.WriteAttributeString("ContextOrganization", context.OrganizationExportInstance.GetXmiId(entity.ContextOrganization, context));
                }
            }
		}
			
		/// <summary>
		/// Writes the references of the fileStreams.
		/// </summary>
		public override void WriteFileStreamReferences(TextSnippet entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Export the fileStreams.
		/// </summary>
		public override void WriteFileStreams(TextSnippet entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
			
		/// <summary>
		/// Writes the Xmi-child-elements of an xmi object element.
		/// </summary>
		public override void WriteXmiObjectElements(TextSnippet entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Marks the dependencies of the entity for export.
		/// </summary>
		public override void MarkDependencies(TextSnippet entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Determine identifier of parent entity
			EntityIdentifier parentStereoTypeIdentifier = GetParentStereoTypeIdentifier(entity, context);
			// Marks this snippet as owned by a parent, so it is expected to be written under its
			// stereotype's "TextSnippets" collection rather than standing alone.
			entityIdentifier.HasParent = true;
			// The parent is marked before the child is registered in its collection. If the
			// snippet has no stereotype, GetParentStereoTypeIdentifier returns null and this line
			// throws.
			context.GetExporterInstance(parentStereoTypeIdentifier.Type).MarkForExport(parentStereoTypeIdentifier, context);
            AddMarkedChildEntity(parentStereoTypeIdentifier, "TextSnippets", entityIdentifier, context);

            // Determine identifier of associated entity
            EntityIdentifier associatedContextProjectIdentifier = GetAssociatedContextProjectIdentifier(entity, context);
            // Null when the reference is excluded from export or the snippet has no project. In
            // either case nothing extra is pulled into the export.
            if (associatedContextProjectIdentifier != null)
            {
                context.GetExporterInstance(associatedContextProjectIdentifier.Type).MarkForExport(associatedContextProjectIdentifier, context);
            }
            
            // Determine identifier of associated entity
            EntityIdentifier associatedContextOrganizationIdentifier = GetAssociatedContextOrganizationIdentifier(entity, context);
            if (associatedContextOrganizationIdentifier != null)
            {
                context.GetExporterInstance(associatedContextOrganizationIdentifier.Type).MarkForExport(associatedContextOrganizationIdentifier, context);
            }
        }

		/// <summary>
		/// Marks the child entities of the given entity element for export.
		/// Requirements: Dependencies must be present. This must be ensured by using PriorityDelegate.
		/// </summary>
		public override void MarkChildren(TextSnippet entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}
			
		/// <summary>
		/// Returns the value of the uuid of the element.
		/// </summary>
		public override string GetUuid(TextSnippet entity, ExportContext context)
		{
			// The Guid is written through XmlConvert so the import's XmlConvert.ToGuid can parse
			// it back.
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Returns the identifier of the parent-entity.
		/// </summary>
		private static EntityIdentifier GetParentStereoTypeIdentifier(TextSnippet entity, ExportContext context)
		{
			IStereoType parentEntity = entity.StereoType;
			return parentEntity == null ? null : new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
		}

		/// <summary>
		/// Returns the value of the ouid of the element.
		/// </summary>
		public override string GetOuid(TextSnippet entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
			
		/// <summary>
		/// Returns the identifier of the associated ContextProject-entity.
		/// </summary>
		private EntityIdentifier GetAssociatedContextProjectIdentifier(TextSnippet entity, ExportContext context)
		{
			// This check must match the one in WriteXmiReferenceAttributes. Otherwise a project
			// could be marked for export without any attribute ever pointing to it.
			if (!ExportReferenceEntity(entity, "ContextProject", context))
			{
				return null;
			}
			Project associatedEntity = entity.ContextProject;
            return associatedEntity == null ? null : new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
		}

		/// <summary>
		/// Returns the value of the cuid of the element.
		/// </summary>
		public override string GetCuid(TextSnippet entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
			
		/// <summary>
		/// Returns the identifier of the associated ContextOrganization-entity.
		/// </summary>
		private EntityIdentifier GetAssociatedContextOrganizationIdentifier(TextSnippet entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ContextOrganization", context))
			{
				return null;
			}
			Organization associatedEntity = entity.ContextOrganization;
            return associatedEntity == null ? null : new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
		}

		/// <summary>
		/// Returns the id of the latest revision that is saved for this entity.
		/// </summary>
		public override long GetLastRevisionId(TextSnippet entity, ExportContext context)
		{
			TextSnippetRevision revision = entity.GetLastRevision(context.NHibernateSession);
			// Returns -1 when no revision has been saved yet.
			return revision != null ? revision.TextSnippetRevisionPointId : -1;
		}
	}
}
