/*
 * Exports a domain element property. The property stores its value in typed slots and can also
 * carry a file stream. Each value slot becomes an attribute only when ExportProperty allows it and
 * the slot holds a value. A reference value is written as the XMI id of the referenced element.
 * File streams take two steps: first a reference element with a fresh Guid id is written and
 * registered with context.FileStreamInformation, then the content is written as Base64 under the
 * id looked up for the entity identifier. Marking links the property to its parent domain element
 * and marks the referenced element. The property has no object elements or children of its own.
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
	public class IDomainElementPropertyExport : EntityExportBase<IDomainElementProperty, ExportContext>
	{
		public override void WriteXmiValueAttributes(IDomainElementProperty entity, XmlWriter writer, ExportContext context)
		{
			// PropertyName is written on every export, with no ExportProperty check or null check.
			writer.WriteAttributeString(@"PropertyName", entity.PropertyName);
			if (ExportProperty(@"ValueAsString", context) && entity.ValueAsString != null) writer.WriteAttributeString(@"ValueAsString", entity.ValueAsString);
			// For the nullable slots, an attribute appears only when export is allowed and the
			// slot HasValue; an empty slot produces no attribute.
			if (ExportProperty(@"ValueAsBool", context))
				if (entity.ValueAsBool.HasValue) writer.WriteAttributeString(@"ValueAsBool", XmlConvert.ToString(entity.ValueAsBool.Value));
			if (ExportProperty(@"ValueAsLong", context))
				if (entity.ValueAsLong.HasValue) writer.WriteAttributeString(@"ValueAsLong", XmlConvert.ToString(entity.ValueAsLong.Value));
			if (ExportProperty(@"ValueAsDouble", context))
				if (entity.ValueAsDouble.HasValue) writer.WriteAttributeString(@"ValueAsDouble", XmlConvert.ToString(entity.ValueAsDouble.Value));
			// The byte array is written as Base64 so that binary data fits in an attribute value.
			if (ExportProperty(@"ValueAsByteArray", context) && entity.ValueAsByteArray != null) writer.WriteAttributeString(@"ValueAsByteArray", Convert.ToBase64String(entity.ValueAsByteArray));
			if (ExportProperty(@"ValueAsDateTime", context))
				if (entity.ValueAsDateTime.HasValue) writer.WriteAttributeString(@"ValueAsDateTime", XmlConvert.ToString(entity.ValueAsDateTime.Value, XmlDateTimeSerializationMode.Utc));
			if (ExportProperty(@"ValueAsRtf", context) && entity.ValueAsRtf != null) writer.WriteAttributeString(@"ValueAsRtf", entity.ValueAsRtf);
		}

		public override void WriteXmiReferenceAttributes(IDomainElementProperty entity, XmlWriter writer, ExportContext context)
		{
			// A reference is written only when ExportReferenceEntity allows it and the reference
			// is set. Its value is the referenced element's XMI id, produced by the element
			// exporter.
			if (ExportReferenceEntity(entity, @"ValueAsReference", context) && entity.ValueAsReference != null) writer.WriteAttributeString(@"ValueAsReference", context.IElementExportInstance.GetXmiId(entity.ValueAsReference, context));
		}

		public override void WriteFileStreamReferences(IDomainElementProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Each call generates a new Guid string, so the same property gets a different id on
			// every export.
			String idInBase64 = Guid.NewGuid().ToString();
			writer.WriteStartElement("ValueAsFileStream");
			writer.WriteAttributeString("Id", idInBase64);
			// When the property has no file stream, nothing is registered and the element is
			// marked nil="true" instead.
			if (entity.ExistValueAsFileStreamFileStream())
			{
				// The id is registered with FileStreamInformation under this entity identifier and
				// the name "ValueAsFileStream".
				context.FileStreamInformation.AddFileStream(idInBase64, entityIdentifier, "ValueAsFileStream");
			}
			else
			{
				writer.WriteAttributeString("nil", XmlConvert.ToString(true));
			}
			
			writer.WriteEndElement();
		}

		public override void WriteFileStreams(IDomainElementProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			writer.WriteStartElement("FileStream");
			// The id is read back from FileStreamInformation by entity identifier instead of being
			// generated again.
			writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);
			// The stream is opened read-only and is disposed by the using block once it has been
			// copied out as Base64.
			using (System.IO.Stream contentStream = entity.GetValueAsFileStreamFileStream(System.IO.FileAccess.Read))
			{
				writer.WriteStreamAsBase64(contentStream);
			}
			writer.WriteEndElement();
		}

		public override void WriteXmiObjectElements(IDomainElementProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{

		}

		public override void MarkDependencies(IDomainElementProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// May return null when the property has no parent domain element; no parent is then
			// marked or linked.
			EntityIdentifier referenceToParentDomainElement = GetParentDomainElementIdentifier(entity, context);
			if (referenceToParentDomainElement != null)
			{
				// HasParent is set on this property's own identifier when a parent domain element
				// exists.
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(referenceToParentDomainElement.Type).MarkForExport(referenceToParentDomainElement, context);
				// The property is recorded under the parent's "DomainElementProperties" key. That
				// is how the domain element exporter later writes the property among its object
				// elements.
				AddMarkedChildEntity(referenceToParentDomainElement, @"DomainElementProperties", entityIdentifier, context);
			}
			
			EntityIdentifier valueAsReference = GetAssociatedValueAsReferenceIdentifier(entity, context);
			// The referenced element is only marked for export, without its children, and is not
			// recorded as a child of this property.
			if (valueAsReference != null) context.GetExporterInstance(valueAsReference.Type).MarkForExport(valueAsReference, context);
			
		}

		public override void MarkChildren(IDomainElementProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
		{

		}

		public override string GetUuid(IDomainElementProperty entity, ExportContext context)
		{
			// The ids are formatted from the entity's own values rather than passed on to another
			// exporter.
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(IDomainElementProperty entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// This returns null when the property has no parent domain element. Otherwise it pairs the
		/// parent's runtime type with its EntityManager id.
		/// </summary>
		private static EntityIdentifier GetParentDomainElementIdentifier(IDomainElementProperty entity, ExportContext context)
		{
			IDomainElement parent = entity.DomainElement;
			if (parent != null){
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}
			else return null;
		}


		public override string GetCuid(IDomainElementProperty entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override long GetLastRevisionId(IDomainElementProperty entity, ExportContext context)
		{
			// If no revision is found, -1 is returned in place of a revision point id.
			IDomainElementPropertyRevision lastRevision = IDomainElementPropertyRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.IDomainElementPropertyRevisionPointId;
			}
			else
			{
				return -1L;
			}
		}

		private EntityIdentifier GetAssociatedValueAsReferenceIdentifier(IDomainElementProperty entity, ExportContext context)
		{
			EntityIdentifier valueAsReferenceIdentifier = null;
			// The result stays null when ExportReferenceEntity refuses the reference or no
			// reference is set, so MarkDependencies marks nothing for it.
			if (ExportReferenceEntity(entity, @"ValueAsReference", context))
			{
				IElement associatedValueAsReference = entity.ValueAsReference;
				if (associatedValueAsReference != null) valueAsReferenceIdentifier = new EntityIdentifier(associatedValueAsReference.GetType(), EntityManager.GetIdentifier(associatedValueAsReference, context));
			}

			return valueAsReferenceIdentifier;
		}
	}
}
