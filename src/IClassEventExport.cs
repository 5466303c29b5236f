#pragma warning disable 1591
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	/// <summary>
	/// The class that maps a nhibernate entity of type IClassEvent to an XmiObject
	/// </summary>
	public class IClassEventExport : EntityExportBase<IClassEvent, ExportContext> {
		/// <summary>
		/// Writes the value attributes
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteXmiValueAttributes(IClassEvent entity, XmlWriter writer, ExportContext context) {
			// General element attributes are written first. The class event specific attributes
			// below follow them on the same XML element.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			#region NHibernate element attributes

			#region TechnicalName
			// TechnicalName is written without any ExportProperty check.
			writer.WriteAttributeString("TechnicalName", entity.TechnicalName);
			#endregion
			#region Note
			// Note is optional twice over: it is skipped when the property is excluded from
			// export, and also when it is null. A missing attribute therefore means either case.
			if (ExportProperty("Note", context)) {
				if (entity.Note != null) {
					writer.WriteAttributeString("Note", entity.Note);
				}
			}
			#endregion
			#region HasAddRemoveCode
			// XmlConvert gives the culture-invariant form, so a true flag is written as "true".
			writer.WriteAttributeString("HasAddRemoveCode", XmlConvert.ToString(entity.HasAddRemoveCode));
			#endregion
			#region MddId
			writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
			#endregion
			#region AccessType
			// The enum goes through the context's converter, so its text form is decided in one
			// place for every exporter.
			writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
			#endregion
			#region Specifiers
			// Specifiers is written in invariant XML form, like MddId.
			writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
			#endregion
			#endregion
            
		}

		/// <summary>
		/// Writes the xmi reference id's for the associated relations
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteXmiReferenceAttributes(IClassEvent entity, XmlWriter writer, ExportContext context) {
			// Base element references are written before the event's own Type reference.
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			#region Type
			// Type is written only when the reference is enabled for export and is set.
			// GetAssociatedTypeIdentifier applies the same check, so a Type that is referenced is
			// also marked.
			if (ExportReferenceEntity(entity, "Type", context)) {
				if (entity.Type != null) {
					writer.WriteAttributeString("Type",
						context.ITypeExportInstance.GetXmiId(entity.Type, context));
				}
			}
			#endregion
		}
		/// <summary>
		/// Writes file stream reference elements
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteFileStreamReferences(IClassEvent entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}
		/// <summary>
		/// Writes file streams
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteFileStreams(IClassEvent entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes the xmi object elements
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteXmiObjectElements(IClassEvent entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Marks dependencies for this entity, which makes the related entities to be exported too.
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="context"></param>
		public override void MarkDependencies(IClassEvent entity, EntityIdentifier entityIdentifier, ExportContext context) {
			// After the base dependencies, the Type is marked only when an identifier was
			// produced. That means a disabled or null reference adds nothing.
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// This is null when the Type reference is excluded from export or unset.
			var classEventTypeXmiObjectId = GetAssociatedTypeIdentifier(entity, context);
			if (classEventTypeXmiObjectId != null) {
				var classEventTypeExporter = context.GetExporterInstance(classEventTypeXmiObjectId.Type);
			classEventTypeExporter.MarkForExport(classEventTypeXmiObjectId, context);
			}
		}

		/// <summary>
		/// Marks children for export (calls MarkForExport for the related)
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="context"></param>
		public override void MarkChildren(IClassEvent entity, EntityIdentifier entityIdentifier, ExportContext context) {
			// A class event adds no children beyond those of the element.
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Gets the uuid for a IClassEvent entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetUuid(IClassEvent entity, ExportContext context) {
			// The uuid, ouid and cuid all come from the element exporter, so a class event is
			// identified like any element.
			return context.IElementExportInstance.GetUuid(entity, context);
		}
		
		/// <summary>
		/// Gets the ouid for a IClassEvent entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetOuid(IClassEvent entity, ExportContext context) {
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the EntityIdentifier for the associated Type
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		private EntityIdentifier GetAssociatedTypeIdentifier(IClassEvent entity, ExportContext context) {
			// This must match the check in WriteXmiReferenceAttributes. Otherwise the export could
			// mark a Type it never references, or reference one it never marks.
			if (!ExportReferenceEntity(entity, "Type", context)) {
				return null;
			}
			var associatedType = entity.Type;
			if (associatedType != null) {
				// The runtime type of the Type entity selects its exporter in MarkDependencies.
				return new EntityIdentifier(associatedType.GetType(), EntityManager.GetIdentifier(associatedType, context));
			}
			return null;
		}

		/// <summary>
		/// Gets the cuid for a IClassEvent entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetCuid(IClassEvent entity, ExportContext context) {
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the LastRevisionId for a IClassEvent entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override long GetLastRevisionId(IClassEvent entity, ExportContext context) {
			// The revision is read through the export's NHibernate session.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null) {
				return lastRevision.IClassEventRevisionPointId;
			}
			// -1 means the event has no recorded revision.
			return -1;
		}
	}
}
#pragma warning restore 1591
