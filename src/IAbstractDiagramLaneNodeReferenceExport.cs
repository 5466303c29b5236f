using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	/// <summary>
	/// The class that maps a nhibernate entity of type IAbstractDiagramLaneNodeReference to an XmiObject
	/// </summary>
	public class IAbstractDiagramLaneNodeReferenceExport : EntityExportBase<IAbstractDiagramLaneNodeReference, ExportContext> {
		/// <summary>
		/// Writes the value attributes
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteXmiValueAttributes(IAbstractDiagramLaneNodeReference entity, XmlWriter writer, ExportContext context) {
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
		public override void WriteXmiReferenceAttributes(IAbstractDiagramLaneNodeReference entity, XmlWriter writer, ExportContext context) {
			context.IDiagramElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The lane reference has no ExportReferenceEntity check, so it is written every time,
			// after the base diagram element references. The id comes from the lane exporter, not
			// from this exporter.
			writer.WriteAttributeString("AbstractDiagramLane", context.IAbstractDiagramLaneExportInstance.GetXmiId(entity.AbstractDiagramLane, context));
		}

		/// <summary>
		/// Writes file stream reference elements
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteFileStreamReferences(IAbstractDiagramLaneNodeReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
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
		public override void WriteFileStreams(IAbstractDiagramLaneNodeReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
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
		public override void WriteXmiObjectElements(IAbstractDiagramLaneNodeReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			// Child object elements come only from the diagram element exporter; the lane is
			// written as a reference attribute, never as a nested element.
			context.IDiagramElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Marks dependencies for this entity, which makes the related entities to be exported too.
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="context"></param>
		public override void MarkDependencies(IAbstractDiagramLaneNodeReference entity, EntityIdentifier entityIdentifier, ExportContext context) {
			// The base dependencies are marked first. The associated lane is then marked as well,
			// so the id written by WriteXmiReferenceAttributes points at an object that is also in
			// the export.
			context.IDiagramElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// The identifier carries the lane's runtime type. That runtime type, not the declared
			// property type, chooses the exporter on the next line.
			var abstractDiagramLaneNodeReferenceAbstractDiagramLaneXmiObjectId = GetAssociatedAbstractDiagramLaneIdentifier(entity, context);
			if (abstractDiagramLaneNodeReferenceAbstractDiagramLaneXmiObjectId != null) {
				var abstractDiagramLaneNodeReferenceAbstractDiagramLaneExporter = context.GetExporterInstance(abstractDiagramLaneNodeReferenceAbstractDiagramLaneXmiObjectId.Type);
				abstractDiagramLaneNodeReferenceAbstractDiagramLaneExporter.MarkForExport(abstractDiagramLaneNodeReferenceAbstractDiagramLaneXmiObjectId, context);
			}
		}

		/// <summary>
		/// Marks children for export (calls MarkForExport for the related)
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="context"></param>
		public override void MarkChildren(IAbstractDiagramLaneNodeReference entity, EntityIdentifier entityIdentifier, ExportContext context) {
			// This reference adds no children beyond those of the diagram element.
			context.IDiagramElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Gets the uuid for a IAbstractDiagramLaneNodeReference entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetUuid(IAbstractDiagramLaneNodeReference entity, ExportContext context) {
			// Delegating keeps this reference's uuid identical to what the diagram element
			// exporter computes for the same entity.
			return context.IDiagramElementExportInstance.GetUuid(entity, context);
		}
		
		/// <summary>
		/// Gets the ouid for a IAbstractDiagramLaneNodeReference entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetOuid(IAbstractDiagramLaneNodeReference entity, ExportContext context) {
			// The ouid comes from the diagram element exporter, for the same reason as the uuid.
			return context.IDiagramElementExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the EntityIdentifier for the associated AbstractDiagramLane
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		private EntityIdentifier GetAssociatedAbstractDiagramLaneIdentifier(IAbstractDiagramLaneNodeReference entity, ExportContext context) {
			// The lane is read once so that the null test and the identifier refer to the same
			// object.
			var associatedAbstractDiagramLane = entity.AbstractDiagramLane;
			if (associatedAbstractDiagramLane != null) {
				// GetType gives the concrete class of the lane. The id comes from EntityManager
				// within this export context.
				return new EntityIdentifier(associatedAbstractDiagramLane.GetType(), EntityManager.GetIdentifier(associatedAbstractDiagramLane, context));
			}
			// Returns null when the reference has no lane.
			return null;
		}

		/// <summary>
		/// Gets the cuid for a IAbstractDiagramLaneNodeReference entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetCuid(IAbstractDiagramLaneNodeReference entity, ExportContext context) {
			// The cuid is taken from the diagram element exporter, like the uuid and ouid.
			return context.IDiagramElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the LastRevisionId for a IAbstractDiagramLaneNodeReference entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override long GetLastRevisionId(IAbstractDiagramLaneNodeReference entity, ExportContext context) {
			// The last revision is looked up through the export's own NHibernate session, so it
			// reflects what that session can see.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null) {
				return lastRevision.IAbstractDiagramLaneNodeReferenceRevisionPointId;
			}
			// -1 stands for "no revision recorded". Otherwise the revision point id is returned
			// unchanged.
			return -1;
		}
	}
}
