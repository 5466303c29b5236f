using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
#region additional using

#endregion
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Class the exports instances of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference">entity type ModelActivityGroupElementReference</see> into XMI.
	/// </summary>
	public class ModelActivityGroupElementReferenceExport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference, ExportContext>
	{

		/// <summary>
		/// Writes all XMI attributes that represent the value of the entity.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteXmiValueAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, XmlWriter writer, ExportContext context)
		{
			// All value attributes come from the IElementExportInstance exporter, so this entity
			// adds none of its own. Shared element attributes are changed there, not here.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		/// <summary>
		/// Writes all XMI attributes that reference other entities via OUID.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteXmiReferenceAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, XmlWriter writer, ExportContext context)
		{
			// The shared element references are written first and the two references of this
			// entity after them, so the output attribute order follows this call order.
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The reference is written as the XMI id given by the ModelActivityElement exporter,
			// so it matches the id that exporter writes for the referenced element.
			writer.WriteAttributeString("ModelActivityElement", context.ModelActivityElementExportInstance.GetXmiId(entity.ModelActivityElement, context));
			// The group is resolved through the AbstractModelActivityGroup exporter because the
			// property is typed as the abstract group.
			writer.WriteAttributeString("ModelActivityGroup", context.AbstractModelActivityGroupExportInstance.GetXmiId(entity.ModelActivityGroup, context));
		}

		/// <summary>
		/// Writes XMI elements that represent references to file streams owned by the entity.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteFileStreamReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// File stream references are fully delegated; this entity owns no file streams of its
			// own.
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes XMI elements that represent the file streams owned by the entity.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// File streams are fully delegated; nothing entity-specific is written here.
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes XMI elements that represent the enclosed child entities and relations. What is exported depends 
		/// on the context and the export conditions.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteXmiObjectElements(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Child elements come only from the shared element exporter; this entity writes no
			// nested children of its own.
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Marks all directly dependend child entities to be exported.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="context">the current context</param>
		public override void MarkDependencies(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The base element dependencies are marked first, then the two entities this one
			// references. Without this, the referenced entities could be missing from the output.
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// The identifier carries the runtime type of the referenced element, so
			// GetExporterInstance picks the exporter of the concrete type.
			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier contained_ModelActivityElement = GetAssociatedModelActivityElementIdentifier(entity, context);
			// The element is marked for export without its children. This keeps the id written by
			// WriteXmiReferenceAttributes resolvable in the same output.
			if(contained_ModelActivityElement != null) context.GetExporterInstance(contained_ModelActivityElement.Type).MarkForExport(contained_ModelActivityElement, context);
			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier contained_ModelActivityGroup = GetAssociatedModelActivityGroupIdentifier(entity, context);
			// The group is marked the same way, so the ModelActivityGroup attribute points to an
			// exported entity.
			if(contained_ModelActivityGroup != null) context.GetExporterInstance(contained_ModelActivityGroup.Type).MarkForExport(contained_ModelActivityGroup, context);
		}

		/// <summary>
		/// Marks all included composition entities to be exported.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="context">the current context</param>
		public override void MarkChildren(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Only the shared element children are marked; this entity adds no composition
			// children.
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}		

		/// <summary>
		/// Gets the value of the UUID attribute for the provided entity instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>UUID</returns>
		public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, ExportContext context)
		{
			// The UUID, OUID and CUID are taken from the shared element exporter, so this entity
			// gets the same identifiers as its element part.
			return context.IElementExportInstance.GetUuid(entity, context);
		}
		/// <summary>
		/// Gets the value of the OUID attribute for the provided entity instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>OUID</returns>
		public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}
		/// <summary>
		/// Gets the ID of the ModelActivityElement and returns it as EntityIdentifier instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>an instance of <see cref="EntityIdentifier"/> or<c>null</c></returns>
		private Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedModelActivityElementIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, ExportContext context)
		{
			// A missing element gives null rather than an identifier.
			Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement child_ModelActivityElement = entity.ModelActivityElement;
			if(child_ModelActivityElement != null)
			{
				// GetType on the instance yields the concrete subclass, not the declared property
				// type, and that type selects the exporter later.
				Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier id_ModelActivityElement = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(child_ModelActivityElement.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(child_ModelActivityElement, context));
				return id_ModelActivityElement;
			}
			return null;
		}
		/// <summary>
		/// Gets the value of the CUID attribute for the provided entity instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>CUID</returns>
		public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}
		/// <summary>
		/// Gets the id of the last revision associated with the entity.
		/// </summary>
		/// <param name="entity">the entity to query</param>
		/// <param name="context">the export context</param>
		public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, ExportContext context)
		{
			// The last revision is read through the export context's NHibernate session.
			Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityGroupElementReferenceRevision revision = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityGroupElementReferenceRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if(revision != null) return revision.ModelActivityGroupElementReferenceRevisionPointId;
			// -1 stands for "no stored revision found" for this entity.
			return -1;
		} 
		/// <summary>
		/// Gets the ID of the ModelActivityGroup and returns it as EntityIdentifier instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>an instance of <see cref="EntityIdentifier"/> or<c>null</c></returns>
		private Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedModelActivityGroupIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference entity, ExportContext context)
		{
			// A missing group gives null rather than an identifier.
			Ixtevo.Objectif.Components.EntityComponent.Entities.AbstractModelActivityGroup child_ModelActivityGroup = entity.ModelActivityGroup;
			if(child_ModelActivityGroup != null)
			{
				// The concrete runtime type of the group is used, not AbstractModelActivityGroup,
				// so the matching subclass exporter is found.
				Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier id_ModelActivityGroup = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(child_ModelActivityGroup.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(child_ModelActivityGroup, context));
				return id_ModelActivityGroup;
			}
			return null;
		}
	}	
}
