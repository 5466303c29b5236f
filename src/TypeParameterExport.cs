/*
 * Exports a type parameter by handing every shared type part to the context's type exporter and
 * adding only the Specifiers attribute. The delegated parts are value and reference attributes,
 * file streams, nested elements, dependency and child marking, and identity strings. The only
 * logic of its own is the revision lookup, which reads the type parameter's last revision from the
 * context's NHibernate session and returns -1 when there is none.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	public class TypeParameterExport : EntityExportBase<TypeParameter, ExportContext> {
		#region IEntityExport Members
		
		public override void WriteXmiValueAttributes(TypeParameter entity, XmlWriter writer, ExportContext context) {
			context.ITypeExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// Specifiers is always written after the shared type attributes, in XmlConvert's
			// invariant form.
			writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
		}


		public override void WriteXmiReferenceAttributes(TypeParameter entity, XmlWriter writer, ExportContext context) {
			context.ITypeExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}


		public override void WriteFileStreamReferences(TypeParameter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			context.ITypeExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}


		public override void WriteFileStreams(TypeParameter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			context.ITypeExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}


		public override void WriteXmiObjectElements(TypeParameter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			context.ITypeExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}


		public override void MarkDependencies(TypeParameter entity, EntityIdentifier entityIdentifier, ExportContext context) {
			// Dependencies and children are exactly what the type exporter marks; a type parameter
			// adds none of its own.
			context.ITypeExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}


		public override void MarkChildren(TypeParameter entity, EntityIdentifier entityIdentifier, ExportContext context) {
			context.ITypeExportInstance.MarkChildren(entity, entityIdentifier, context);
		}


		public override string GetUuid(TypeParameter entity, ExportContext context) {
			// The identity strings here and in GetOuid and GetCuid are those of the type exporter,
			// so a type parameter is identified like any other type.
			return context.ITypeExportInstance.GetUuid(entity, context);
		}


		public override string GetOuid(TypeParameter entity, ExportContext context) {
			return context.ITypeExportInstance.GetOuid(entity, context);
		}


		public override string GetCuid(TypeParameter entity, ExportContext context) {
			return context.ITypeExportInstance.GetCuid(entity, context);
		}


		public override long GetLastRevisionId(TypeParameter entity, ExportContext context) {
			// Unlike the other members, this is not delegated: the revision is read from the type
			// parameter itself, so the id is its own revision point id.
			TypeParameterRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null) {
				return revision.TypeParameterRevisionPointId;
			}
			else {
				return -1;
			}
		}
		#endregion
	}
}
