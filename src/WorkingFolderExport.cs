/*
 * Exports a WorkingFolder entity to XMI by handing every step to the context's
 * depends-relationship exporter (context.IDependsRelationshipExportInstance), not to the element
 * exporter used by the product types. Only WriteXmiValueAttributes adds anything of its own, the
 * folder path and whether that path is relative; the other writing and marking steps just pass
 * through. GetLastRevisionId reads the latest revision through the NHibernate session.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class WorkingFolderExport : EntityExportBase<WorkingFolder, ExportContext>
	{
		public override void WriteXmiValueAttributes(WorkingFolder entity, XmlWriter writer, ExportContext context)
		{
			// The relationship exporter writes its attributes first, so Path and IsRelative follow
			// them on the same element.
			context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Path is optional: it is skipped when ExportProperty rejects it or when it is null.
			if (ExportProperty("Path", context) && (entity.Path != null))
			{
				writer.WriteAttributeString("Path", entity.Path);
			}
			// IsRelative is written unconditionally, as "true" or "false" through XmlConvert.
			writer.WriteAttributeString("IsRelative", XmlConvert.ToString(entity.IsRelative));
		}

		public override void WriteXmiReferenceAttributes(WorkingFolder entity, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

		}

		public override void WriteFileStreamReferences(WorkingFolder entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

		}

		public override void WriteFileStreams(WorkingFolder entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

		}

		public override void WriteXmiObjectElements(WorkingFolder entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

		}

		public override void MarkDependencies(WorkingFolder entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(WorkingFolder entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(WorkingFolder entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(WorkingFolder entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(WorkingFolder entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(WorkingFolder entity, ExportContext context)
		{
			var entityRevision = entity.GetLastRevision(context.NHibernateSession);
			// A folder with no revision yields -1.
			if (entityRevision != null)
			{
				return entityRevision.WorkingFolderRevisionPointId;
			}
			return -1;
		}
	}
}
