/*
 * Writes ViewGroupProjectGroup entities to XMI as links between a view group and a project group.
 * The only attribute written is the ProjectGroup reference, given as the XMI id that the project
 * group exporter supplies. Value attributes, file streams and child elements are left empty.
 * MarkDependencies marks both linked entities for export and records this link as a child of its
 * view group. Unique ids are formatted with XmlConvert.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	public class ViewGroupProjectGroupExport : EntityExportBase<ViewGroupProjectGroup, ExportContext> {
		public override void WriteXmiValueAttributes(ViewGroupProjectGroup entity, XmlWriter writer, ExportContext context) {
		}

		public override void WriteXmiReferenceAttributes(ViewGroupProjectGroup entity, XmlWriter writer, ExportContext context) {
			writer.WriteAttributeString("ProjectGroup", context.ProjectGroupExportInstance.GetXmiId(entity.ProjectGroup, context));
		}

		public override void WriteFileStreamReferences(ViewGroupProjectGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}

		public override void WriteFileStreams(ViewGroupProjectGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}

		public override void WriteXmiObjectElements(ViewGroupProjectGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}

		/// <summary>
		/// Flags the identifier as having a parent. It then marks the parent view group through the
		/// exporter for that group's runtime type and registers this link under
		/// "ViewGroupProjectGroups". Finally it marks the associated project group for export.
		/// </summary>
		public override void MarkDependencies(ViewGroupProjectGroup entity, EntityIdentifier entityIdentifier, ExportContext context) {
			EntityIdentifier parentViewGroup = GetParentViewGroupIdentifier(entity, context);
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentViewGroup.Type).MarkForExport(parentViewGroup, context);
			AddMarkedChildEntity(parentViewGroup, "ViewGroupProjectGroups", entityIdentifier, context);
			var projectGroupIdentifier = GetAssociatedProjectGroupIdentifier(entity, context);
			context.GetExporterInstance(projectGroupIdentifier.Type).MarkForExport(projectGroupIdentifier, context);
		}

		public override void MarkChildren(ViewGroupProjectGroup entity, EntityIdentifier entityIdentifier, ExportContext context) {
		}

		public override string GetUuid(ViewGroupProjectGroup entity, ExportContext context) {
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Builds the identifier from the runtime type and EntityManager's id, or returns null when
		/// no view group is set; GetAssociatedProjectGroupIdentifier follows the same pattern for
		/// the project group.
		/// </summary>
		private static EntityIdentifier GetParentViewGroupIdentifier(ViewGroupProjectGroup entity, ExportContext context) {
			var viewGroup = entity.ViewGroup;
			return viewGroup != null ? new EntityIdentifier(viewGroup.GetType(), EntityManager.GetIdentifier(viewGroup, context)) : null;
		}

		public override string GetOuid(ViewGroupProjectGroup entity, ExportContext context) {
			return XmlConvert.ToString(entity.Ouid);
		}

		private EntityIdentifier GetAssociatedProjectGroupIdentifier(ViewGroupProjectGroup entity, ExportContext context) {
			var projectGroup = entity.ProjectGroup;
			return projectGroup != null ? new EntityIdentifier(projectGroup.GetType(), EntityManager.GetIdentifier(projectGroup, context)) : null;
		}

		public override string GetCuid(ViewGroupProjectGroup entity, ExportContext context) {
			return XmlConvert.ToString(entity.Cuid);
		}

		public override long GetLastRevisionId(ViewGroupProjectGroup entity, ExportContext context) {
			var revision = entity.GetLastRevision(context.NHibernateSession);
			// The null-conditional and the coalescing operator yield -1 both when no revision
			// exists and when it has no revision point id.
			return revision?.ViewGroupProjectGroupRevisionPointId ?? -1; //Will not be exported when it cannot be found in the revision table
		}
	}
}
