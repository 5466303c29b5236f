/*
 * Exports domain dependency properties to XMI: a PropertyName plus value slots for string, bool,
 * long, double, date-time, byte array, RTF and an element reference. Unlike the other exporters
 * here, it formats its own ids and writes no streams, object elements or children.
 * MarkDependencies links each property to its owning domain dependency: it marks the parent for
 * export and records the property under the parent's DomainDependencyProperties. The
 * ValueAsReference target is marked using the same ExportReferenceEntity check as the reference
 * attribute writer.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class IDomainDependencyPropertyExport : EntityExportBase<IDomainDependencyProperty, ExportContext>
	{
		public override void WriteXmiValueAttributes(IDomainDependencyProperty entity, XmlWriter writer, ExportContext context)
		{
			// PropertyName is always written. Each value slot below is written only if
			// ExportProperty allows it and the slot holds a value, so a null string or an empty
			// nullable produces no attribute.
			writer.WriteAttributeString("PropertyName", entity.PropertyName);
			if (ExportProperty("ValueAsString", context) && entity.ValueAsString != null)
			{
				writer.WriteAttributeString("ValueAsString", entity.ValueAsString);
			}
			if (ExportProperty("ValueAsBool", context) && entity.ValueAsBool.HasValue)
			{
				// XmlConvert writes bool as "true" or "false" and writes long and double in
				// invariant culture, so an importer can parse them regardless of locale.
				writer.WriteAttributeString("ValueAsBool", XmlConvert.ToString(entity.ValueAsBool.Value));
			}
			if (ExportProperty("ValueAsLong", context) && entity.ValueAsLong.HasValue)
			{
				writer.WriteAttributeString("ValueAsLong", XmlConvert.ToString(entity.ValueAsLong.Value));
			}
			if (ExportProperty("ValueAsDouble", context) && entity.ValueAsDouble.HasValue)
			{
				writer.WriteAttributeString("ValueAsDouble", XmlConvert.ToString(entity.ValueAsDouble.Value));
			}
			if (ExportProperty("ValueAsDateTime", context) && entity.ValueAsDateTime.HasValue)
			{
				// XmlDateTimeSerializationMode.Utc converts the value to UTC before formatting, so
				// a local time is written shifted to UTC with a trailing Z.
				writer.WriteAttributeString("ValueAsDateTime", XmlConvert.ToString(entity.ValueAsDateTime.Value, XmlDateTimeSerializationMode.Utc));
			}
			if (ExportProperty("ValueAsByteArray", context) && entity.ValueAsByteArray != null)
			{
				// Byte arrays are Base64-encoded so they fit in an attribute; for example, the
				// bytes 1, 2, 3 become "AQID".
				writer.WriteAttributeString("ValueAsByteArray", Convert.ToBase64String(entity.ValueAsByteArray));
			}
			if (ExportProperty("ValueAsRtf", context) && entity.ValueAsRtf != null)
			{
				writer.WriteAttributeString("ValueAsRtf", entity.ValueAsRtf);
			}
		}

		public override void WriteXmiReferenceAttributes(IDomainDependencyProperty entity, XmlWriter writer, ExportContext context)
		{
			if (ExportReferenceEntity(entity, "ValueAsReference", context) && entity.ValueAsReference != null)
			{
				// The id comes from the element exporter because ValueAsReference is typed as
				// IElement.
				writer.WriteAttributeString("ValueAsReference", context.IElementExportInstance.GetXmiId(entity.ValueAsReference, context));
			}
		}

		public override void WriteFileStreamReferences(IDomainDependencyProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(IDomainDependencyProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(IDomainDependencyProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void MarkDependencies(IDomainDependencyProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The parent identifier is built from entity.DomainDependency. This property's
			// identifier is flagged with HasParent, the parent is marked for export, and the
			// property is registered as a child under the parent's DomainDependencyProperties
			// collection.
			EntityIdentifier parentDomainDependencyIdentifier = GetParentDomainDependencyIdentifier(entity, context);
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentDomainDependencyIdentifier.Type).MarkForExport(parentDomainDependencyIdentifier, context);
			AddMarkedChildEntity(parentDomainDependencyIdentifier, "DomainDependencyProperties", entityIdentifier, context);
			EntityIdentifier associatedValueAsReferenceIdentifier = GetAssociatedValueAsReferenceIdentifier(entity, context);
			if (associatedValueAsReferenceIdentifier != null)
			{
				context.GetExporterInstance(associatedValueAsReferenceIdentifier.Type).MarkForExport(associatedValueAsReferenceIdentifier, context);
			}
		}

		public override void MarkChildren(IDomainDependencyProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override string GetUuid(IDomainDependencyProperty entity, ExportContext context)
		{
			// Uuid, Ouid and Cuid are this entity's own values formatted with XmlConvert, not
			// delegated to another exporter.
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(IDomainDependencyProperty entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		private static EntityIdentifier GetParentDomainDependencyIdentifier(IDomainDependencyProperty entity, ExportContext context)
		{
			IDomainDependency domainDependency = entity.DomainDependency;
			if (domainDependency != null)
			{
				return new EntityIdentifier(domainDependency.GetType(), EntityManager.GetIdentifier(domainDependency, context));
			}
			return null;
		}

		public override string GetCuid(IDomainDependencyProperty entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// -1 means GetLastRevision found no revision through the context's NHibernate session.
		/// </summary>
		public override long GetLastRevisionId(IDomainDependencyProperty entity, ExportContext context)
		{
			IDomainDependencyPropertyRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.IDomainDependencyPropertyRevisionPointId;
			}
			return -1L;
		}

		/// <summary>
		/// Returns null when ExportReferenceEntity excludes ValueAsReference or the reference is
		/// unset, in which case MarkDependencies marks nothing further.
		/// </summary>
		private EntityIdentifier GetAssociatedValueAsReferenceIdentifier(IDomainDependencyProperty entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ValueAsReference", context))
			{
				return null;
			}
			IElement valueAsReference = entity.ValueAsReference;
			if (valueAsReference != null)
			{
				return new EntityIdentifier(valueAsReference.GetType(), EntityManager.GetIdentifier(valueAsReference, context));
			}
			return null;
		}

	}
}
