/*
 * Exports a DocumentComposition by forwarding every writing, marking and identifier step to the
 * depends-relationship exporter in the context, so a composition is serialised exactly like a
 * generic depends relationship. Its only logic of its own is GetLastRevisionId, which looks up the
 * newest DocumentCompositionRevision through the context's NHibernate session and returns its
 * revision point id, or -1 when there is none.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{

	public class DocumentCompositionExport : EntityExportBase<DocumentComposition, ExportContext>
	{

		#region Overrides of EntityExportBase<DocumentComposition,ExportContext>

		public override void WriteXmiValueAttributes(DocumentComposition entity, XmlWriter writer, ExportContext context)
		{
            // Any change to how relationship attributes are written belongs in the
            // depends-relationship exporter, since this class adds nothing on top of it.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(DocumentComposition entity, XmlWriter writer, ExportContext context)
		{
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(DocumentComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(DocumentComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(DocumentComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(DocumentComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
            // Marking comes entirely from the relationship exporter, so a composition marks
            // nothing beyond what any depends relationship marks.
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(DocumentComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(DocumentComposition entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

		public override string GetOuid(DocumentComposition entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(DocumentComposition entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(DocumentComposition entity, ExportContext context)
		{
			// The context's session must be open here, because the revision lookup goes through
			// it.
			DocumentCompositionRevision revision = entity.GetLastRevision( context.NHibernateSession);
			if (revision != null)
			{
				return revision.DocumentCompositionRevisionPointId;
			}
			// -1 stands for no revision; a composition with no saved revisions yields -1 instead
			// of failing.
			return -1;
		}
		

		#endregion

	}
}
