/*
 * Exports UseCaseAttachRship entities to XMI by handing every writing, dependency-marking and
 * identifier step to the exporter held in the context's IDependsRelationshipExportInstance, so
 * this type adds no attributes, references or child elements of its own. Each call passes the same
 * entity, writer and context straight through. The only logic kept here is the revision lookup,
 * which reads through the context's NHibernate session.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System.Xml;

	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	public class UseCaseAttachRshipExport : EntityExportBase<UseCaseAttachRship, ExportContext>
	{
		public override void WriteXmiValueAttributes(UseCaseAttachRship entity, XmlWriter writer, ExportContext context)
		{
			// The writer is passed unchanged, so the shared exporter's attributes go onto whatever
			// element the writer currently has open.
			context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(UseCaseAttachRship entity, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(UseCaseAttachRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(UseCaseAttachRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(UseCaseAttachRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(UseCaseAttachRship entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Dependency and child marking both go to the shared exporter, so the export marks
			// exactly what it marks for this entity and nothing more.
			context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(UseCaseAttachRship entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(UseCaseAttachRship entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(UseCaseAttachRship entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(UseCaseAttachRship entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(UseCaseAttachRship entity, ExportContext context)
		{
			// GetLastRevision reads through the context's NHibernate session, and a null result
			// means the entity has no revision on record.
			var retrievedRevision = entity.GetLastRevision(context.NHibernateSession);
			if(retrievedRevision != null)
			{
				return retrievedRevision.UseCaseAttachRshipRevisionPointId;
			}

			// -1 is the value returned when no revision exists; for example, an entity that has
			// never been revised exports with revision id -1.
			return -1;
		}
	}
}
