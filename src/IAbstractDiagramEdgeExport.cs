/*
 * Exports diagram edge entities to XMI by adding edge-specific data on top of the generic diagram
 * element exporter that the context provides. Each write, mark and id method first delegates to
 * IDiagramElementExportInstance, which supplies the inherited attributes, streams, object elements
 * and children. This class then adds label visibility flags, label positions and anchors, the
 * waypoint string, the join kind, and the Source, Target and CommonElement references. The
 * reference writer and MarkDependencies apply the same ExportReferenceEntity check to each
 * reference name, so a written Source attribute comes with its source entity marked for export.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class IAbstractDiagramEdgeExport : EntityExportBase<IAbstractDiagramEdge, ExportContext>
	{
		public override void WriteXmiValueAttributes(IAbstractDiagramEdge entity, XmlWriter writer, ExportContext context)
		{
			// The inherited diagram element attributes are written before the edge's own
			// attributes on the same XML element.
			context.IDiagramElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// XmlConvert writes booleans in the XML schema form "true" or "false", not in
			// culture-dependent text.
			writer.WriteAttributeString("IsEdgeLabelVisible", XmlConvert.ToString(entity.IsEdgeLabelVisible));
			writer.WriteAttributeString("IsSourceLabelVisible", XmlConvert.ToString(entity.IsSourceLabelVisible));
			writer.WriteAttributeString("IsTargetLabelVisible", XmlConvert.ToString(entity.IsTargetLabelVisible));
			writer.WriteAttributeString("WaypointsAsString", entity.WaypointsAsString);
			// Label coordinates are formatted with XmlConvert, which uses invariant culture, so
			// the decimal separator does not depend on the machine's locale.
			writer.WriteAttributeString("EdgeLabelX", XmlConvert.ToString(entity.EdgeLabelX));
			writer.WriteAttributeString("EdgeLabelY", XmlConvert.ToString(entity.EdgeLabelY));
			writer.WriteAttributeString("SourceLabelX", XmlConvert.ToString(entity.SourceLabelX));
			writer.WriteAttributeString("SourceLabelY", XmlConvert.ToString(entity.SourceLabelY));
			writer.WriteAttributeString("TargetLabelX", XmlConvert.ToString(entity.TargetLabelX));
			writer.WriteAttributeString("TargetLabelY", XmlConvert.ToString(entity.TargetLabelY));
			// Anchors and the join kind go through the context's XmlEnumConvert instead of
			// XmlConvert, so that converter decides their text form.
			writer.WriteAttributeString("SourceLabelAnchor", context.XmlEnumConvert.ToString(entity.SourceLabelAnchor));
			writer.WriteAttributeString("TargetLabelAnchor", context.XmlEnumConvert.ToString(entity.TargetLabelAnchor));
			writer.WriteAttributeString("EdgeLabelAnchor", context.XmlEnumConvert.ToString(entity.EdgeLabelAnchor));
			writer.WriteAttributeString("CurrentEdgeJoinKind", context.XmlEnumConvert.ToString(entity.CurrentEdgeJoinKind));
		}

		public override void WriteXmiReferenceAttributes(IAbstractDiagramEdge entity, XmlWriter writer, ExportContext context)
		{
			context.IDiagramElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// Each reference attribute is written only when ExportReferenceEntity allows that
			// reference name and the referenced element is set. Its value is the XMI id obtained
			// from the diagram element exporter.
			if (ExportReferenceEntity(entity, "Source", context) && entity.Source != null)
			{
				writer.WriteAttributeString("Source", context.IDiagramElementExportInstance.GetXmiId(entity.Source, context));
			}
			if (ExportReferenceEntity(entity, "Target", context) && entity.Target != null)
			{
				writer.WriteAttributeString("Target", context.IDiagramElementExportInstance.GetXmiId(entity.Target, context));
			}
			if (ExportReferenceEntity(entity, "CommonElement", context) && entity.CommonElement != null)
			{
				writer.WriteAttributeString("CommonElement", context.IDiagramElementExportInstance.GetXmiId(entity.CommonElement, context));
			}
		}

		public override void WriteFileStreamReferences(IAbstractDiagramEdge entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDiagramElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IAbstractDiagramEdge entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDiagramElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IAbstractDiagramEdge entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDiagramElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Base diagram element dependencies are marked first. Then Source, Target and
		/// CommonElement are each marked if their helper returns an identifier. The helpers use the
		/// same ExportReferenceEntity check as the attribute writer.
		/// </summary>
		public override void MarkDependencies(IAbstractDiagramEdge entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDiagramElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
			EntityIdentifier associatedSourceIdentifier = GetAssociatedSourceIdentifier(entity, context);
			if (associatedSourceIdentifier != null)
			{
				// The exporter is looked up by the identifier's Type, which comes from GetType()
				// on the referenced object, so the concrete runtime type selects it rather than
				// the declared IDiagramElement type.
				context.GetExporterInstance(associatedSourceIdentifier.Type).MarkForExport(associatedSourceIdentifier, context);
			}
			EntityIdentifier associatedTargetIdentifier = GetAssociatedTargetIdentifier(entity, context);
			if (associatedTargetIdentifier != null)
			{
				context.GetExporterInstance(associatedTargetIdentifier.Type).MarkForExport(associatedTargetIdentifier, context);
			}
			EntityIdentifier associatedCommonElementIdentifier = GetAssociatedCommonElementIdentifier(entity, context);
			if (associatedCommonElementIdentifier != null)
			{
				context.GetExporterInstance(associatedCommonElementIdentifier.Type).MarkForExport(associatedCommonElementIdentifier, context);
			}
		}

		private static EntityIdentifier GetChildTopmostSharedPartIdentifier(object entityId, ExportContext context)
		{
			IAbstractDiagramEdge obj = EntityManager.Load<IAbstractDiagramEdge>(entityId, context);
			IAbstractSharedEdgePart topmostSharedPart = obj.TopmostSharedPart;
			if (topmostSharedPart != null)
			{
				return new EntityIdentifier(topmostSharedPart.GetType(), EntityManager.GetIdentifier(topmostSharedPart, context));
			}
			return null;
		}

		public override void MarkChildren(IAbstractDiagramEdge entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDiagramElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// The Uuid, Ouid and Cuid of an edge are taken unchanged from the diagram element exporter
		/// rather than computed here.
		/// </summary>
		public override string GetUuid(IAbstractDiagramEdge entity, ExportContext context)
		{
			return context.IDiagramElementExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IAbstractDiagramEdge entity, ExportContext context)
		{
			return context.IDiagramElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IAbstractDiagramEdge entity, ExportContext context)
		{
			return context.IDiagramElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns null when ExportReferenceEntity excludes Source or when the edge has no source,
		/// and MarkDependencies then skips marking. Otherwise the identifier pairs the source's
		/// concrete type with its EntityManager id.
		/// </summary>
		private EntityIdentifier GetAssociatedSourceIdentifier(IAbstractDiagramEdge entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "Source", context))
			{
				return null;
			}
			IDiagramElement source = entity.Source;
			if (source != null)
			{
				return new EntityIdentifier(source.GetType(), EntityManager.GetIdentifier(source, context));
			}
			return null;
		}

		/// <summary>
		/// Returns the revision point id of the last revision found through the context's
		/// NHibernate session. If GetLastRevision returns null, it returns -1L, so an edge without
		/// revisions yields -1.
		/// </summary>
		public override long GetLastRevisionId(IAbstractDiagramEdge entity, ExportContext context)
		{
			IAbstractDiagramEdgeRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.IAbstractDiagramEdgeRevisionPointId;
			}
			return -1L;
		}

		/// <summary>
		/// Works like the Source lookup: null when the Target reference is excluded or unset,
		/// otherwise the concrete type plus the EntityManager id.
		/// </summary>
		private EntityIdentifier GetAssociatedTargetIdentifier(IAbstractDiagramEdge entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "Target", context))
			{
				return null;
			}
			IDiagramElement target = entity.Target;
			if (target != null)
			{
				return new EntityIdentifier(target.GetType(), EntityManager.GetIdentifier(target, context));
			}
			return null;
		}

		/// <summary>
		/// Same pattern for CommonElement, so the identifier exists exactly when the CommonElement
		/// attribute would be written.
		/// </summary>
		private EntityIdentifier GetAssociatedCommonElementIdentifier(IAbstractDiagramEdge entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "CommonElement", context))
			{
				return null;
			}
			IDiagramElement commonElement = entity.CommonElement;
			if (commonElement != null)
			{
				return new EntityIdentifier(commonElement.GetType(), EntityManager.GetIdentifier(commonElement, context));
			}
			return null;
		}

	}
}
