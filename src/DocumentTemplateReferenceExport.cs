/*
 * Exports DocumentTemplateReference entities to XMI by forwarding each step to
 * context.IDependsRelationshipExportInstance. Those steps are the value and reference attributes,
 * the file streams, the object elements, dependency and child marking, and uuid, ouid and cuid
 * lookup. Beyond the forwarding, the class writes BookmarkName, reads the last revision through
 * context.NHibernateSession, and queues the entity's ServerElement when the export is full. Every
 * method reads state from the shared context, so the delegate exporter and the session must both
 * be set on it first.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{	
	public  class DocumentTemplateReferenceExport : EntityExportBase<DocumentTemplateReference, ExportContext>
	{
		#region EntityExportBase implementation
		public override void WriteXmiValueAttributes(DocumentTemplateReference entity, global::System.Xml.XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
			
			// BookmarkName is added on the same element after the attributes the delegate wrote.
			writer.WriteAttributeString("BookmarkName", entity.BookmarkName);
		}		

		public override void WriteXmiReferenceAttributes(DocumentTemplateReference entity, global::System.Xml.XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(DocumentTemplateReference entity, EntityIdentifier entityIdentifier, global::System.Xml.XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(DocumentTemplateReference entity, EntityIdentifier entityIdentifier, global::System.Xml.XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}
		
		public override void WriteXmiObjectElements(DocumentTemplateReference entity, EntityIdentifier entityIdentifier, global::System.Xml.XmlWriter writer,  ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(DocumentTemplateReference entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(DocumentTemplateReference entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(DocumentTemplateReference entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(DocumentTemplateReference entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(DocumentTemplateReference entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
		}
		
		/// <summary>
		/// A missing revision gives -1 rather than an exception. With a revision present, its
		/// DocumentTemplateReferenceRevisionPointId is returned as the id.
		/// </summary>
		public override long GetLastRevisionId(DocumentTemplateReference entity, ExportContext context)
		{
			DocumentTemplateReferenceRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return (revision.DocumentTemplateReferenceRevisionPointId);
			}

			return -1;
		}

		public override void MarkAdditionalDependencies(DocumentTemplateReference entity, EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			// Nothing is marked when ServerElement is null or when IsExportStateFullExport is
			// false for this entity's identifier.
			if (entity.ServerElement != null)
			{
				if (IsExportStateFullExport(entityIdentifier, context))
				{
					// The exporter is chosen by the concrete runtime type of ServerElement, and
					// the identifier for it comes from EntityManager.GetIdentifier with the same
					// context.
					EntityIdentifier clientEntityIdentifier = new EntityIdentifier(entity.ServerElement.GetType(), EntityManager.GetIdentifier(entity.ServerElement, context));
					context.GetExporterInstance(clientEntityIdentifier.Type).MarkForExportWithChildren(clientEntityIdentifier, context);
				}
			}
		}
		#endregion
	}
}
