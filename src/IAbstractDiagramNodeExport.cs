/*
 * Exports an abstract diagram node to XMI. It writes the node's layout values itself and hands
 * every other export step to the diagram-element exporter held on the context. The value writer
 * first lets that exporter write its attributes, then adds z-order, the expanded flag, an optional
 * compartment-heights string, and the size and position. The methods for references, file streams,
 * object elements, marking and the three ids only forward their arguments, so changes there belong
 * in the diagram-element exporter. Only the last revision id is worked out here, through the
 * context's NHibernate session.
 */
#region using declarations

using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

#endregion using declarations

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class IAbstractDiagramNodeExport : EntityExportBase<IAbstractDiagramNode, ExportContext>
	{
		public override void WriteXmiValueAttributes(IAbstractDiagramNode entity, XmlWriter writer, ExportContext context)
		{
			// The inherited attributes are written first because XmlWriter accepts attributes only
			// while the element's start tag is still open, before any child content.
			context.IDiagramElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// XmlConvert formats numbers and booleans in XML Schema form, independent of the
			// current culture, so the output reads back the same on any machine.
			writer.WriteAttributeString(@"ZIndex", XmlConvert.ToString(entity.ZIndex));
			writer.WriteAttributeString(@"IsExpanded", XmlConvert.ToString(entity.IsExpanded));
			// The compartment-heights attribute is left out entirely when ExportProperty refuses
			// it or the string is null; no empty attribute is written.
			if (ExportProperty(@"RelativeCompartmentHeightsAsString", context) && entity.RelativeCompartmentHeightsAsString != null) writer.WriteAttributeString(@"RelativeCompartmentHeightsAsString", entity.RelativeCompartmentHeightsAsString);
			// Width, X, Y and Height are written every time, with no ExportProperty check.
			writer.WriteAttributeString(@"Width", XmlConvert.ToString(entity.Width));
			writer.WriteAttributeString(@"X", XmlConvert.ToString(entity.X));
			writer.WriteAttributeString(@"Y", XmlConvert.ToString(entity.Y));
			writer.WriteAttributeString(@"Height", XmlConvert.ToString(entity.Height));
		}

		public override void WriteXmiReferenceAttributes(IAbstractDiagramNode entity, XmlWriter writer, ExportContext context)
		{
			context.IDiagramElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

        public override void WriteFileStreamReferences(IAbstractDiagramNode entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IAbstractDiagramNode entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IAbstractDiagramNode entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDiagramElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IAbstractDiagramNode entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDiagramElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(IAbstractDiagramNode entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDiagramElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IAbstractDiagramNode entity, ExportContext context)
		{
			return context.IDiagramElementExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IAbstractDiagramNode entity, ExportContext context)
		{
			return context.IDiagramElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IAbstractDiagramNode entity, ExportContext context)
		{
			return context.IDiagramElementExportInstance.GetCuid(entity, context);
		}

		public override Int64 GetLastRevisionId(IAbstractDiagramNode entity, ExportContext context)
		{
			// The lookup needs the NHibernate session on the context, so this method only works
			// while that session is open.
			IAbstractDiagramNodeRevision lastRevision = IAbstractDiagramNodeRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.IAbstractDiagramNodeRevisionPointId;
			}
			else
			{
				// When the node has no revision, -1 is returned instead of a revision point id.
				return -1L;
			}
		}
	}
}
