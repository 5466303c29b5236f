using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	/// <summary>
	/// The class that maps a nhibernate entity of type IAbstractDiagramRegionNodeReference to an XmiObject
	/// </summary>
	public class IAbstractDiagramRegionNodeReferenceExport : EntityExportBase<IAbstractDiagramRegionNodeReference, ExportContext> {
		/// <summary>
		/// Writes the value attributes
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteXmiValueAttributes(IAbstractDiagramRegionNodeReference entity, XmlWriter writer, ExportContext context) {
			// This type adds no value attributes of its own. The attributes written here are
			// exactly the ones the diagram element exporter writes for any diagram element.
			context.IDiagramElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		/// <summary>
		/// Writes the xmi reference id's for the associated relations
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteXmiReferenceAttributes(IAbstractDiagramRegionNodeReference entity, XmlWriter writer, ExportContext context) {
			context.IDiagramElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The region reference has no ExportReferenceEntity check, so it is written every
			// time, after the base references. The id comes from the region exporter.
			writer.WriteAttributeString("AbstractDiagramRegion", context.IAbstractDiagramRegionExportInstance.GetXmiId(entity.AbstractDiagramRegion, context));
		}

		/// <summary>
		/// Writes file stream reference elements
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteFileStreamReferences(IAbstractDiagramRegionNodeReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			// File stream references are left entirely to the diagram element exporter.
			context.IDiagramElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes file streams
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteFileStreams(IAbstractDiagramRegionNodeReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			// File streams are written by the diagram element exporter, so their layout matches
			// other diagram elements.
			context.IDiagramElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes the xmi object elements
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteXmiObjectElements(IAbstractDiagramRegionNodeReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			// Child object elements come only from the diagram element exporter; the region
			// appears only as a reference attribute.
			context.IDiagramElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Marks dependencies for this entity, which makes the related entities to be exported too.
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="context"></param>
		public override void MarkDependencies(IAbstractDiagramRegionNodeReference entity, EntityIdentifier entityIdentifier, ExportContext context) {
			// The base dependencies are marked first. The associated region is then marked, so the
			// region id written as an attribute resolves to an exported object.
			context.IDiagramElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// The identifier carries the region's runtime type, which selects the exporter used
			// next.
			var abstractDiagramRegionNodeReferenceAbstractDiagramRegionXmiObjectId = GetAssociatedAbstractDiagramRegionIdentifier(entity, context);
			if (abstractDiagramRegionNodeReferenceAbstractDiagramRegionXmiObjectId != null) {
				var abstractDiagramRegionNodeReferenceAbstractDiagramRegionExporter = context.GetExporterInstance(abstractDiagramRegionNodeReferenceAbstractDiagramRegionXmiObjectId.Type);
				abstractDiagramRegionNodeReferenceAbstractDiagramRegionExporter.MarkForExport(abstractDiagramRegionNodeReferenceAbstractDiagramRegionXmiObjectId, context);
			}
		}

		/// <summary>
		/// Marks children for export (calls MarkForExport for the related)
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="context"></param>
		public override void MarkChildren(IAbstractDiagramRegionNodeReference entity, EntityIdentifier entityIdentifier, ExportContext context) {
			// This reference adds no children beyond those of the diagram element.
			context.IDiagramElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Gets the uuid for a IAbstractDiagramRegionNodeReference entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetUuid(IAbstractDiagramRegionNodeReference entity, ExportContext context) {
			// Delegating keeps the uuid equal to what the diagram element exporter gives the same
			// entity.
			return context.IDiagramElementExportInstance.GetUuid(entity, context);
		}
		
		/// <summary>
		/// Gets the ouid for a IAbstractDiagramRegionNodeReference entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetOuid(IAbstractDiagramRegionNodeReference entity, ExportContext context) {
			// The ouid comes from the diagram element exporter, like the uuid.
			return context.IDiagramElementExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the EntityIdentifier for the associated AbstractDiagramRegion
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		private EntityIdentifier GetAssociatedAbstractDiagramRegionIdentifier(IAbstractDiagramRegionNodeReference entity, ExportContext context) {
			// The region is read once so that the null test and the identifier use the same
			// object.
			var associatedAbstractDiagramRegion = entity.AbstractDiagramRegion;
			if (associatedAbstractDiagramRegion != null) {
				// The concrete class from GetType is paired with the id that EntityManager
				// resolves in this context.
				return new EntityIdentifier(associatedAbstractDiagramRegion.GetType(), EntityManager.GetIdentifier(associatedAbstractDiagramRegion, context));
			}
			// Returns null when the reference has no region.
			return null;
		}

		/// <summary>
		/// Gets the cuid for a IAbstractDiagramRegionNodeReference entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetCuid(IAbstractDiagramRegionNodeReference entity, ExportContext context) {
			// The cuid is taken from the diagram element exporter, like the uuid and ouid.
			return context.IDiagramElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the LastRevisionId for a IAbstractDiagramRegionNodeReference entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override long GetLastRevisionId(IAbstractDiagramRegionNodeReference entity, ExportContext context) {
			// The revision is looked up through the export's NHibernate session.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null) {
				return lastRevision.IAbstractDiagramRegionNodeReferenceRevisionPointId;
			}
			// -1 means no revision exists. Otherwise the stored revision point id is returned.
			return -1;
		}
	}
}
