/*
 * Serializes a resource request into XMI. The shared element exporter from the context handles the
 * common parts, and this class adds the request's values and two references. Most text and date
 * values are written only when ExportProperty allows them and they are set, while the numeric
 * values are always written. The creating user is referenced only when ExportReferenceEntity
 * allows it and a user is set, but the resource pool is always referenced. MarkDependencies
 * repeats the same checks to mark those referenced entities for export. The request has no child
 * collections of its own, and its revision id comes from the NHibernate session, with -1 meaning
 * no revision.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ResourceRequestExport : EntityExportBase<ResourceRequest, ExportContext>
	{
		public override void WriteXmiValueAttributes(ResourceRequest entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Text values need both checks: ExportProperty must allow the property and the value
			// must not be null. A missing attribute therefore means the value was either excluded
			// or null.
			if (ExportProperty("CreationDate", context) && entity.CreationDate != null)
			{
				writer.WriteAttributeString("CreationDate", entity.CreationDate);
			}
			if (ExportProperty("RequestDescription", context) && entity.RequestDescription != null)
			{
				writer.WriteAttributeString("RequestDescription", entity.RequestDescription);
			}
			if (ExportProperty("DateFrom", context))
			{
				if (entity.DateFrom != null)
				{
					// XmlDateTimeSerializationMode.Utc turns a local time into UTC and writes it
					// with a trailing "Z" designator, so the text does not depend on the exporting
					// machine's time zone.
					writer.WriteAttributeString("DateFrom", XmlConvert.ToString(entity.DateFrom.Value, XmlDateTimeSerializationMode.Utc));
				}
			}
			if (ExportProperty("DateTo", context))
			{
				if (entity.DateTo != null)
				{
					writer.WriteAttributeString("DateTo", XmlConvert.ToString(entity.DateTo.Value, XmlDateTimeSerializationMode.Utc));
				}
			}

			// WorkTime is not gated by ExportProperty and always appears.
			writer.WriteAttributeString("WorkTime", XmlConvert.ToString(entity.WorkTime));
			if (ExportProperty("Parameter", context) && entity.Parameter != null)
			{
				writer.WriteAttributeString("Parameter", entity.Parameter);
			}

			// ConfirmedWorkingTime and Probability are also always written, as culture-invariant
			// XML text.
			writer.WriteAttributeString("ConfirmedWorkingTime", XmlConvert.ToString(entity.ConfirmedWorkingTime));
			writer.WriteAttributeString("Probability", XmlConvert.ToString(entity.Probability));

		}

		public override void WriteXmiReferenceAttributes(ResourceRequest entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The creating user is optional. The attribute is written only when the reference is
			// allowed and set, the same checks GetAssociatedCreatingUserIdentifier applies when
			// marking.
			if (ExportReferenceEntity(entity, "CreatingUser", context))
			{
				if (entity.CreatingUser != null)
				{
					writer.WriteAttributeString("CreatingUser", context.UserExportInstance.GetXmiId(entity.CreatingUser, context));
				}
			}

			// The resource pool reference is always written, using the id the resource pool
			// exporter gives it. MarkDependencies marks that pool too.
			writer.WriteAttributeString("ResourcePool", context.ResourcePoolExportInstance.GetXmiId(entity.ResourcePool, context));
		}

		public override void WriteFileStreamReferences(ResourceRequest entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(ResourceRequest entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(ResourceRequest entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Only the shared element content is written, because this type adds no child objects.
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

		}

		public override void MarkDependencies(ResourceRequest entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

			EntityIdentifier associatedCreatingUserIdentifier = GetAssociatedCreatingUserIdentifier(entity, context);
			// A null identifier, meaning the reference is excluded or unset, skips marking the
			// creating user.
			if (associatedCreatingUserIdentifier != null)
			{
				context.GetExporterInstance(associatedCreatingUserIdentifier.Type).MarkForExport(associatedCreatingUserIdentifier, context);
			}
			EntityIdentifier associatedResourcePoolIdentifier = GetAssociatedResourcePoolIdentifier(entity, context);
			// The resource pool is marked unconditionally, matching the always-written
			// ResourcePool attribute.
			context.GetExporterInstance(associatedResourcePoolIdentifier.Type).MarkForExport(associatedResourcePoolIdentifier, context);
		}

		public override void MarkChildren(ResourceRequest entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Only children of the shared element part are marked; the request contributes none of
			// its own.
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(ResourceRequest entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		private static EntityIdentifier GetParentProjectIdentifier(ResourceRequest entity, ExportContext context)
		{
			var parentEntityInstance = entity.Project;
			if (parentEntityInstance != null)
			{
				return new EntityIdentifier(parentEntityInstance.GetType(), EntityManager.GetIdentifier(parentEntityInstance, context));
			}
			return null;
		}

		public override string GetOuid(ResourceRequest entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ResourceRequest entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(ResourceRequest entity, ExportContext context)
		{
			ResourceRequestRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.ResourceRequestRevisionPointId;
			}

			// -1 is returned when GetLastRevision finds no revision for this request.
			return -1;
		}

		private EntityIdentifier GetAssociatedCreatingUserIdentifier(ResourceRequest entity, ExportContext context)
		{
			// Returning null when the reference is excluded keeps marking in step with
			// WriteXmiReferenceAttributes, which skips the attribute in that case.
			if (!ExportReferenceEntity(entity, "CreatingUser", context))
			{
				return null;
			}
			var associatedEntityInstance = entity.CreatingUser;
			return (associatedEntityInstance != null) ? new EntityIdentifier(associatedEntityInstance.GetType(), EntityManager.GetIdentifier(associatedEntityInstance, context)) : null;
		}
		private EntityIdentifier GetAssociatedResourcePoolIdentifier(ResourceRequest entity, ExportContext context)
		{
			var associatedEntityInstance = entity.ResourcePool;
			// A request without a resource pool yields null instead of an identifier.
			return (associatedEntityInstance != null) ? new EntityIdentifier(associatedEntityInstance.GetType(), EntityManager.GetIdentifier(associatedEntityInstance, context)) : null;
		}

	}
}
