/*
 * Writes a DocumentReference entity to XMI by passing nearly every step to the exporter held in
 * context.IDependsRelationshipExportInstance, with the same entity, writer and context. Those
 * steps are the value and reference attributes, the file streams, the object elements, dependency
 * and child marking, and the three identifier lookups. This class adds three things of its own:
 * the BookmarkName attribute, the last-revision lookup through context.NHibernateSession, and
 * marking the linked ServerElement for export. The context must therefore carry both that exporter
 * and a usable session before these methods are called.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{	
	public  class DocumentReferenceExport : EntityExportBase<DocumentReference, ExportContext>
	{
		#region EntityExportBase implementation
		public override void WriteXmiValueAttributes(DocumentReference entity, global::System.Xml.XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
			
			// BookmarkName is written after whatever attributes the delegate has written for this
			// entity.
			writer.WriteAttributeString("BookmarkName", entity.BookmarkName);
		}		

		public override void WriteXmiReferenceAttributes(DocumentReference entity, global::System.Xml.XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(DocumentReference entity, EntityIdentifier entityIdentifier, global::System.Xml.XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(DocumentReference entity, EntityIdentifier entityIdentifier, global::System.Xml.XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}
		
		public override void WriteXmiObjectElements(DocumentReference entity, EntityIdentifier entityIdentifier, global::System.Xml.XmlWriter writer,  ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(DocumentReference entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(DocumentReference entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(DocumentReference entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(DocumentReference entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(DocumentReference entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
		}
		
		/// <summary>
		/// Returns the revision point id of the newest revision, or -1 when GetLastRevision gives
		/// null, for example on an entity that has no revisions yet.
		/// </summary>
		public override long GetLastRevisionId(DocumentReference entity, ExportContext context)
		{
			DocumentReferenceRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return (revision.DocumentReferenceRevisionPointId);
			}

			return -1;
		}

		public override void MarkAdditionalDependencies(DocumentReference entity, EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			// The ServerElement is pulled into the export only when it exists and this entity is
			// itself in full-export state; any other state adds nothing.
			if (entity.ServerElement != null)
			{
				if (IsExportStateFullExport(entityIdentifier, context))
				{
					// The identifier uses the runtime type of ServerElement, and that same type
					// picks the exporter on the next line, so the element goes to the exporter for
					// its own type rather than the one for DocumentReference.
					EntityIdentifier clientEntityIdentifier = new EntityIdentifier(entity.ServerElement.GetType(), EntityManager.GetIdentifier(entity.ServerElement, context));
					context.GetExporterInstance(clientEntityIdentifier.Type).MarkForExportWithChildren(clientEntityIdentifier, context);
				}
			}
		}
		#endregion
	}
}
