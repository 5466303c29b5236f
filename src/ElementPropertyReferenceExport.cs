/*
 * Exports an element property reference: its Position as a numeric attribute and the element it
 * points to as an XMI id attribute. Marking flags the reference as owned and marks its owning
 * property for export. It records the reference as that property's child under the
 * "ElementPropertyReferences" role and also marks the referenced element. There are no nested
 * elements, file streams or children of its own. Identity strings come straight from the entity
 * through XmlConvert, and the last revision is read from the context's NHibernate session.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	public class ElementPropertyReferenceExport : EntityExportBase<ElementPropertyReference, ExportContext> {
		#region IEntityExport Members
		
		public override void WriteXmiValueAttributes(ElementPropertyReference entity, XmlWriter writer, ExportContext context) {
			// XmlConvert writes the position in invariant XML form, so the output does not depend
			// on the machine's culture.
			writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
		}


		public override void WriteXmiReferenceAttributes(ElementPropertyReference entity, XmlWriter writer, ExportContext context) {
			// The attribute is written with no export-property or null check, and its value is the
			// target's XMI id from the shared element exporter.
			writer.WriteAttributeString("ReferencedElement", context.IElementExportInstance.GetXmiId(entity.ReferencedElement, context));
		}


		public override void WriteFileStreamReferences(ElementPropertyReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}


		public override void WriteFileStreams(ElementPropertyReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}


		public override void WriteXmiObjectElements(ElementPropertyReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}


		public override void MarkDependencies(ElementPropertyReference entity, EntityIdentifier entityIdentifier, ExportContext context) {
			EntityIdentifier parentPropertyIdentifier = GetParentPropertyIdentifier(entity, context);
			// After the flag is set, the owning property is marked for export and this reference
			// is recorded as its marked child under "ElementPropertyReferences".
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentPropertyIdentifier.Type).MarkForExport(parentPropertyIdentifier, context);
			AddMarkedChildEntity(parentPropertyIdentifier, "ElementPropertyReferences", entityIdentifier, context);
			// The referenced element is marked for export alongside the XMI id that
			// WriteXmiReferenceAttributes writes for it.
			EntityIdentifier associatedReferencedElementIdentifier = GetAssociatedReferencedElementIdentifier(entity, context);
			if (associatedReferencedElementIdentifier != null) {
				context.GetExporterInstance(associatedReferencedElementIdentifier.Type).MarkForExport(associatedReferencedElementIdentifier, context);
			}
		}


		public override void MarkChildren(ElementPropertyReference entity, EntityIdentifier entityIdentifier, ExportContext context) {
		}


		public override string GetUuid(ElementPropertyReference entity, ExportContext context) {
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(ElementPropertyReference entity, ExportContext context) {
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Uses the property's runtime type so the matching exporter can be looked up; returns null
		/// when the reference has no owning property.
		/// </summary>
		private static EntityIdentifier GetParentPropertyIdentifier(ElementPropertyReference entity, ExportContext context) {
			IProperty parentPropertyInstance = entity.Property;
			if (parentPropertyInstance != null) {
				return new EntityIdentifier(parentPropertyInstance.GetType(), EntityManager.GetIdentifier(parentPropertyInstance, context));
			}
			return null;
		}

		public override string GetCuid(ElementPropertyReference entity, ExportContext context) {
			return XmlConvert.ToString(entity.Cuid);
		}


		public override long GetLastRevisionId(ElementPropertyReference entity, ExportContext context) {
			ElementPropertyReferenceRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null) {
				return revision.ElementPropertyReferenceRevisionPointId;
			}
			else {
				// -1 stands for a reference with no revision in the session.
				return -1;
			}
		}
		#endregion
		
		/// <summary>
		/// Returns null when nothing is referenced, and MarkDependencies then marks no target
		/// element.
		/// </summary>
		private EntityIdentifier GetAssociatedReferencedElementIdentifier(ElementPropertyReference entity, ExportContext context) {
			IElement actualReferencedElementInstance = entity.ReferencedElement;
			if (actualReferencedElementInstance != null) {
				return new EntityIdentifier(actualReferencedElementInstance.GetType(), EntityManager.GetIdentifier(actualReferencedElementInstance, context));
			}
			return null;
		}
	}
}
