/*
 * Exports PseudoState entities by passing every step to the exporter in
 * context.IStateElementExportInstance. The only exception is the revision lookup, which reads the
 * PseudoState's own revision record. MarkChildren adds no child lists of its own. As a result,
 * WriteXmiObjectElements writes only what the delegate writes, and no further children get marked
 * for this entity type.
 */
using System;
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using ExportImport=Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


#region Codegen Footer
//<TemplateUsage CRC32="157314781:0" Name="EntityExportSource" Version="2.20.0" />
#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	#region PseudoStateExport Class

	public class PseudoStateExport : EntityExportBase<PseudoState, ExportContext>
	{


	//<EntityAccessor Method="WriteXmiValueAttributes">

		public override void WriteXmiValueAttributes(PseudoState entity, XmlWriter writer, ExportContext context)
		{
			// PseudoState adds no value attributes beyond the delegated ones.
			context.IStateElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

		}

	//</EntityAccessor>

	//<EntityAccessor Method="WriteXmiReferenceAttributes">
		public override void WriteXmiReferenceAttributes(PseudoState entity, XmlWriter writer, ExportContext context)
		{
			context.IStateElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

		}

	//</EntityAccessor>

	//<EntityAccessor Method="WriteFileStreamReferences">
		public override void WriteFileStreamReferences(PseudoState entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IStateElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

	//</EntityAccessor>

	//<EntityAccessor Method="WriteFileStreams">
		public override void WriteFileStreams(PseudoState entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IStateElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

		}

	//</EntityAccessor>

	//<EntityAccessor Method="WriteXmiObjectElements">

		public override void WriteXmiObjectElements(PseudoState entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// No child lists are written here, matching the empty marking in MarkChildren.
			context.IStateElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

	//</EntityAccessor>

	//<EntityAccessor Method="MarkDependencies">
		public override void MarkDependencies(PseudoState entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IStateElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

	//</EntityAccessor>

	//<EntityAccessor Method="MarkChildren">

		public override void MarkChildren(PseudoState entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Both the grand-child and the child marking regions are empty, so only the delegate
			// marks anything.
			context.IStateElementExportInstance.MarkChildren(entity, entityIdentifier, context);

			#region markForExportWithChildren section

			#region Grand child list markings

			#endregion

			#region Child list markings

			#endregion

			#endregion

		}
	//</EntityAccessor>

	#region Helper accessors

		public override string GetUuid(PseudoState entity, ExportContext context)
		{
			return context.IStateElementExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(PseudoState entity, ExportContext context)
		{
			return context.IStateElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(PseudoState entity, ExportContext context)
		{
			return context.IStateElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Looks up the latest PseudoStateRevision through the context's NHibernate session and
		/// returns its revision point id.
		/// </summary>
		public override long GetLastRevisionId(PseudoState entity, ExportContext context)
		{
			PseudoStateRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.PseudoStateRevisionPointId;
			}

			// -1 stands for "no revision exists", the same convention IStateExport uses.
			return -1;
		}
	#endregion
	}

	#endregion

}
