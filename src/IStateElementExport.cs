#pragma warning disable

using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{

	/// <summary>
	/// Export of entity '<see cref="IStateElement"/>'.
	/// </summary>
	public class IStateElementExport : EntityExportBase<IStateElement, ExportContext>
	{
		/// <summary>
		/// Writes the XMI value attributes.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The context of the export.</param>
		public override void WriteXmiValueAttributes(IStateElement entity, XmlWriter writer, ExportContext context)
		{
            // A state element has no attributes of its own, so every write goes to the IElement
            // exporter.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		/// <summary>
		/// Writes the XMI reference attributes.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The context of the export.</param>
		public override void WriteXmiReferenceAttributes(IStateElement entity, XmlWriter writer, ExportContext context)
		{
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <summary>
		/// Writes the file stream references
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="entityIdentifier">The entity identifier</param>
		/// <param name="writer">The XML writer</param>
		/// <param name="context">The context of the export</param>
		public override void WriteFileStreamReferences(IStateElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes the file streams
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="entityIdentifier">The entity identifier</param>
		/// <param name="writer">The XML writer</param>
		/// <param name="context">The context of the export</param>
		public override void WriteFileStreams(IStateElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes the XMI object elements.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The context of the export.</param>
		public override void WriteXmiObjectElements(IStateElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Marks entity dependencies.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The context of the export.</param>
		public override void MarkDependencies(IStateElement entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
            // No dependencies beyond the IElement ones are marked, so referencing a state element
            // never marks further entities from here.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Marks child entities.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The context of the export.</param>
		public override void MarkChildren(IStateElement entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
            // This adds no children of its own; only the IElement children are marked.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Gets the uuid (universally unique identifier).
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">the context.</param>
		/// <returns>the uuid.</returns>
		public override string GetUuid(IStateElement entity, ExportContext context)
		{
            // The uuid, ouid and cuid all come from the IElement exporter, so a state element has
            // the same ids as its element part.
            return context.IElementExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Gets the Ouid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">the context.</param>
		/// <returns>the Ouid.</returns>
		public override string GetOuid(IStateElement entity, ExportContext context)
		{
            return context.IElementExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the cuid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">the context.</param>
		/// <returns>the cuid.</returns>
		public override string GetCuid(IStateElement entity, ExportContext context)
		{
            return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the last revision ID.
		/// </summary>
		/// <param name="entity">the entity.</param>
		/// <param name="context">the context.</param>
		/// <returns>the last revision ID.</returns>
		public override long GetLastRevisionId(IStateElement entity, ExportContext context)
		{
			// The revision is looked up through the NHibernate session of the export context.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision!=null)
			{
				// When a revision exists, its IStateElementRevisionPointId is returned; when there
				// is none, the result is -1.
				return lastRevision.IStateElementRevisionPointId;
			}
			return -1L;
		}
	}
}
