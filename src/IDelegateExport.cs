using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	/// <summary>
	/// The class that maps a nhibernate entity of type IDelegate to an XmiObject
	/// </summary>
	public class IDelegateExport : EntityExportBase<IDelegate, ExportContext> {
		/// <summary>
		/// Writes the value attributes
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteXmiValueAttributes(IDelegate entity, XmlWriter writer, ExportContext context) {
			// A delegate is exported as a type. The type exporter's attributes come first, then
			// those specific to the delegate.
			context.ITypeExportInstance.WriteXmiValueAttributes(entity, writer, context);
			#region NHibernate element attributes


			#region Note
			// Note is written only when the property is exported and non-null; either one alone
			// leaves the attribute out.
			if (ExportProperty("Note", context)) {
				if (entity.Note != null) {
					writer.WriteAttributeString("Note", entity.Note);
				}
			}
			#endregion
			#region MddId
			// MddId is written in invariant XML form, regardless of culture.
			writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
			#endregion
			#region AccessType
			// The enum text comes from the context's shared converter.
			writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
			#endregion
			#region Specifiers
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
		public override void WriteXmiReferenceAttributes(IDelegate entity, XmlWriter writer, ExportContext context) {
			// Type references come first. ReturnType is then added under its own export switch.
			context.ITypeExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			#region ReturnType
			// ReturnType is written only when enabled and set. GetAssociatedReturnTypeIdentifier
			// uses the same check, so what is written is also marked for export.
			if (ExportReferenceEntity(entity, "ReturnType", context)) {
				if (entity.ReturnType != null) {
					// The return type's id is produced by the type exporter, the same one used for
					// Type references elsewhere.
					writer.WriteAttributeString("ReturnType",
						context.ITypeExportInstance.GetXmiId(entity.ReturnType, context));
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
		public override void WriteFileStreamReferences(IDelegate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			// File stream references are left entirely to the type exporter.
			context.ITypeExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}
		/// <summary>
		/// Writes file streams
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteFileStreams(IDelegate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			context.ITypeExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes the xmi object elements
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="writer"></param>
		/// <param name="context"></param>
		public override void WriteXmiObjectElements(IDelegate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			// Child object elements come only from the type exporter.
			context.ITypeExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Marks dependencies for this entity, which makes the related entities to be exported too.
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="context"></param>
		public override void MarkDependencies(IDelegate entity, EntityIdentifier entityIdentifier, ExportContext context) {
			// Type dependencies are marked first. The return type is marked only when an
			// identifier exists.
			context.ITypeExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// This is null when ReturnType is excluded from export or unset.
			var delegateReturnTypeXmiObjectId = GetAssociatedReturnTypeIdentifier(entity, context);
			if (delegateReturnTypeXmiObjectId != null) {
				var delegateReturnTypeExporter = context.GetExporterInstance(delegateReturnTypeXmiObjectId.Type);
				delegateReturnTypeExporter.MarkForExport(delegateReturnTypeXmiObjectId, context);
			}
		}

		/// <summary>
		/// Marks children for export (calls MarkForExport for the related)
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="entityIdentifier"></param>
		/// <param name="context"></param>
		public override void MarkChildren(IDelegate entity, EntityIdentifier entityIdentifier, ExportContext context) {
			// A delegate adds no children beyond those of the type.
			context.ITypeExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Gets the uuid for a IDelegate entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetUuid(IDelegate entity, ExportContext context) {
			// The identifiers follow the type exporter, so a delegate gets the same ids as the
			// type it is.
			return context.ITypeExportInstance.GetUuid(entity, context);
		}
		
		/// <summary>
		/// Gets the ouid for a IDelegate entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetOuid(IDelegate entity, ExportContext context) {
			return context.ITypeExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the EntityIdentifier for the associated ReturnType
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		private EntityIdentifier GetAssociatedReturnTypeIdentifier(IDelegate entity, ExportContext context) {
			// This must match the check in WriteXmiReferenceAttributes, so that marking and
			// writing agree.
			if (!ExportReferenceEntity(entity, "ReturnType", context)) {
				return null;
			}
			var associatedReturnType = entity.ReturnType;
			if (associatedReturnType != null) {
				// The concrete class of the return type picks the exporter later used to mark it.
				return new EntityIdentifier(associatedReturnType.GetType(), EntityManager.GetIdentifier(associatedReturnType, context));
			}
			return null;
		}

		/// <summary>
		/// Gets the cuid for a IDelegate entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override string GetCuid(IDelegate entity, ExportContext context) {
			return context.ITypeExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the LastRevisionId for a IDelegate entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override long GetLastRevisionId(IDelegate entity, ExportContext context) {
			// The revision is read through the export's NHibernate session.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null) {
				return lastRevision.IDelegateRevisionPointId;
			}
			// -1 means the delegate has no recorded revision.
			return -1;
		}
	}
}
