/*
 * Writes a class extension point constraint to XMI. Its kind and optional value become attributes,
 * and its optional referenced element becomes an XMI id attribute. During marking, the constraint
 * flags itself as owned and marks its owning class extension point for export. It also records
 * itself there as a child under the "Constraints" role and marks any referenced element, so those
 * entities are exported as well. It has no nested elements, file streams or children, so those
 * hooks do nothing. Identity strings come from the entity through XmlConvert, and the last
 * revision comes from the context's NHibernate session.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	public class ClassExtensionPointConstraintExport : EntityExportBase<ClassExtensionPointConstraint, ExportContext> {
		#region IEntityExport Members
		
		public override void WriteXmiValueAttributes(ClassExtensionPointConstraint entity, XmlWriter writer, ExportContext context) {
			// Kind is always written, converted by the context's enum converter, while Value is
			// written only when the context exports that property and it is non-null, so a null
			// value yields no attribute at all.
			writer.WriteAttributeString("Kind", context.XmlEnumConvert.ToString(entity.Kind));
			if (ExportProperty("Value", context)) {
				if (entity.Value != null) {
					writer.WriteAttributeString("Value", entity.Value);
			}
			}
		}


		public override void WriteXmiReferenceAttributes(ClassExtensionPointConstraint entity, XmlWriter writer, ExportContext context) {
			// This is the same ExportReferenceEntity check that GetAssociatedReferenceIdentifier
			// uses, so the attribute is written under the same conditions in which the referenced
			// element gets marked.
			if (ExportReferenceEntity(entity, "Reference", context)) {
				if (entity.Reference != null) {
					// The value is the referenced element's XMI id, produced by the shared element
					// exporter held in the context.
					writer.WriteAttributeString("Reference", context.IElementExportInstance.GetXmiId(entity.Reference, context));
				}
			}
		}


		public override void WriteFileStreamReferences(ClassExtensionPointConstraint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}


		public override void WriteFileStreams(ClassExtensionPointConstraint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}


		public override void WriteXmiObjectElements(ClassExtensionPointConstraint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}


		public override void MarkDependencies(ClassExtensionPointConstraint entity, EntityIdentifier entityIdentifier, ExportContext context) {
			EntityIdentifier parentClassExtensionPointIdentifier = GetParentClassExtensionPointIdentifier(entity, context);
			// After the flag is set, the parent is marked and this constraint is recorded under
			// "Constraints", which is the role ClassExtensionPointExport reads when it writes its
			// nested constraints.
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentClassExtensionPointIdentifier.Type).MarkForExport(parentClassExtensionPointIdentifier, context);
			AddMarkedChildEntity(parentClassExtensionPointIdentifier, "Constraints", entityIdentifier, context);
			// A null result means the context excludes the Reference or none is set, and then
			// nothing further is marked.
			EntityIdentifier associatedReferenceIdentifier = GetAssociatedReferenceIdentifier(entity, context);
			if (associatedReferenceIdentifier != null) {
				context.GetExporterInstance(associatedReferenceIdentifier.Type).MarkForExport(associatedReferenceIdentifier, context);
			}
		}


		public override void MarkChildren(ClassExtensionPointConstraint entity, EntityIdentifier entityIdentifier, ExportContext context) {
		}


		public override string GetUuid(ClassExtensionPointConstraint entity, ExportContext context) {
			// XmlConvert gives the identifier in a culture-independent XML form; GetOuid and
			// GetCuid below do the same.
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(ClassExtensionPointConstraint entity, ExportContext context) {
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// The identifier uses the parent's runtime type, so GetExporterInstance later finds the
		/// exporter for the concrete class; it returns null when the constraint has no parent.
		/// </summary>
		private static EntityIdentifier GetParentClassExtensionPointIdentifier(ClassExtensionPointConstraint entity, ExportContext context) {
			ClassExtensionPoint parentClassExtensionPointInstance = entity.ClassExtensionPoint;
			if (parentClassExtensionPointInstance != null) {
				return new EntityIdentifier(parentClassExtensionPointInstance.GetType(), EntityManager.GetIdentifier(parentClassExtensionPointInstance, context));
			}
			return null;
		}

		public override string GetCuid(ClassExtensionPointConstraint entity, ExportContext context) {
			return XmlConvert.ToString(entity.Cuid);
		}


		public override long GetLastRevisionId(ClassExtensionPointConstraint entity, ExportContext context) {
			ClassExtensionPointConstraintRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null) {
				return revision.ClassExtensionPointConstraintRevisionPointId;
			}
			else {
				// -1 stands for a constraint with no revision in the session.
				return -1;
			}
		}
		#endregion
		
		/// <summary>
		/// Returns the runtime-typed identifier of the referenced element, or null when the context
		/// excludes the Reference or the reference is unset.
		/// </summary>
		private EntityIdentifier GetAssociatedReferenceIdentifier(ClassExtensionPointConstraint entity, ExportContext context) {
			if(!ExportReferenceEntity(entity, "Reference", context)) {
				return null;
			}
			IElement actualReferenceInstance = entity.Reference;
			if (actualReferenceInstance != null) {
				return new EntityIdentifier(actualReferenceInstance.GetType(), EntityManager.GetIdentifier(actualReferenceInstance, context));
			}
			return null;
		}
	}
}
