using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
#region additional using

#endregion
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Class the exports instances of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement">entity type ModelActivityPartitionElement</see> into XMI.
	/// </summary>
	public class ModelActivityPartitionElementExport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement, ExportContext>
	{

		/// <summary>
		/// Writes all XMI attributes that represent the value of the entity.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteXmiValueAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, XmlWriter writer, ExportContext context)
		{
			// All value attributes come from the IDependsRelationshipExportInstance exporter. This
			// type writes nothing beyond what that relationship exporter writes.
			context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		/// <summary>
		/// Writes all XMI attributes that reference other entities via OUID.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteXmiReferenceAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, XmlWriter writer, ExportContext context)
		{
			// References are fully delegated, so this entity writes no reference attributes of its
			// own.
			context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <summary>
		/// Writes XMI elements that represent references to file streams owned by the entity.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteFileStreamReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// File stream references are fully delegated to the relationship exporter.
			context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes XMI elements that represent the file streams owned by the entity.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// File streams are fully delegated to the relationship exporter.
			context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes XMI elements that represent the enclosed child entities and relations. What is exported depends 
		/// on the context and the export conditions.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteXmiObjectElements(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Nested elements come only from the relationship exporter.
			context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Marks all directly dependend child entities to be exported.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="context">the current context</param>
		public override void MarkDependencies(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Dependencies are marked only by the relationship exporter. Any entity it references
			// is brought into the export there, not here.
			context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Marks all included composition entities to be exported.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="context">the current context</param>
		public override void MarkChildren(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Composition children are marked only by the relationship exporter.
			context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
		}		

		/// <summary>
		/// Gets the value of the UUID attribute for the provided entity instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>UUID</returns>
		public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, ExportContext context)
		{
			// The UUID comes from the relationship exporter, so identifiers match those written
			// for the relationship part.
			return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
		}
		/// <summary>
		/// Gets the value of the OUID attribute for the provided entity instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>OUID</returns>
		public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, ExportContext context)
		{
			// The OUID is delegated in the same way, so references by OUID resolve to the same
			// value.
			return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
		}
		/// <summary>
		/// Gets the value of the CUID attribute for the provided entity instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>CUID</returns>
		public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, ExportContext context)
		{
			// The CUID is delegated in the same way as the other identifiers.
			return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
		}
		/// <summary>
		/// Gets the id of the last revision associated with the entity.
		/// </summary>
		/// <param name="entity">the entity to query</param>
		/// <param name="context">the export context</param>
		public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityPartitionElement entity, ExportContext context)
		{
			// The last revision is read through the export context's NHibernate session.
			Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityPartitionElementRevision revision = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityPartitionElementRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if(revision != null) return revision.ModelActivityPartitionElementRevisionPointId;
			// -1 stands for "no stored revision found" for this entity.
			return -1;
		} 
	}	
}
