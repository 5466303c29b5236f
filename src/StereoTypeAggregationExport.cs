/*
 * Writes StereoTypeAggregation entities to XMI. It emits a BuildIn value attribute and a
 * ParentElementStereoType reference given as the XMI id from the stereotype exporter.
 * MarkDependencies treats the aggregation as a child of its ChildElementStereoType: it marks that
 * stereotype for export and records the aggregation under its ParentElementStereoTypeAggregations
 * collection. It also marks the referenced ParentElementStereoType for export. No file streams or
 * nested object elements are written, and the uuid, ouid and cuid strings come from XmlConvert.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class StereoTypeAggregationExport : EntityExportBase<StereoTypeAggregation, ExportContext>
	{
		/// <inheritdoc />
		public override void WriteXmiValueAttributes(StereoTypeAggregation entity, XmlWriter writer, ExportContext context)
		{
			// XmlConvert writes the boolean as lowercase "true" or "false".
			writer.WriteAttributeString("BuildIn", XmlConvert.ToString(entity.BuildIn));
		}
		
		/// <inheritdoc />
		public override void WriteXmiReferenceAttributes(StereoTypeAggregation entity, XmlWriter writer, ExportContext context)
		{
			writer.WriteAttributeString("ParentElementStereoType",
			                            context.IStereoTypeExportInstance.GetXmiId(entity.ParentElementStereoType, context));
		}

		/// <inheritdoc />
		public override void WriteFileStreamReferences(StereoTypeAggregation entity, EntityIdentifier entityIdentifier,
		                                               XmlWriter writer, ExportContext context)
		{
		}

		/// <inheritdoc />
		public override void WriteFileStreams(StereoTypeAggregation entity, EntityIdentifier entityIdentifier,
		                                      XmlWriter writer, ExportContext context)
		{
		}

		/// <inheritdoc />
		public override void WriteXmiObjectElements(StereoTypeAggregation entity, EntityIdentifier entityIdentifier,
		                                            XmlWriter writer, ExportContext context)
		{
			//Nothing to export
		}

		/// <inheritdoc />
		public override void MarkDependencies(StereoTypeAggregation entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Which stereotype acts as the parent is decided by ChildElementStereoType; this call
			// also tells the exporter that the aggregation has a parent.
			EntityIdentifier parentChildElementStereoTypeIdentifier = GetParentChildElementStereoTypeIdentifier(entity, context);
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentChildElementStereoTypeIdentifier.Type)
			       .MarkForExport(parentChildElementStereoTypeIdentifier, context);
			
			// Registers this aggregation under the parent stereotype's
			// ParentElementStereoTypeAggregations collection so it is exported as that
			// stereotype's child.
			AddMarkedChildEntity(parentChildElementStereoTypeIdentifier, "ParentElementStereoTypeAggregations", entityIdentifier, context);

			//Set ParentElementStereoType
            var referenceStereoTypeIdentifier = GetAssociatedParentElementStereoTypeIdentifier(entity, context);
			// The referenced stereotype is only marked for export and not linked as a parent, so
			// the XMI id written by WriteXmiReferenceAttributes points to an exported element.
			context.GetExporterInstance(referenceStereoTypeIdentifier.Type).MarkForExport(referenceStereoTypeIdentifier, context);
		}

		/// <inheritdoc />
		public override void MarkChildren(StereoTypeAggregation entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		/// <inheritdoc />
		public override string GetUuid(StereoTypeAggregation entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <inheritdoc />
		public override string GetOuid(StereoTypeAggregation entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <inheritdoc />
		public override string GetCuid(StereoTypeAggregation entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <inheritdoc />
		public override long GetLastRevisionId(StereoTypeAggregation entity, ExportContext context)
		{
			StereoTypeAggregationRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.StereoTypeAggregationRevisionPointId;
			}
			// The value -1 is returned when the aggregation has no revision.
			return -1;
		}

		/// <summary>
		/// Builds the identifier from the runtime type and the EntityManager id of
		/// ChildElementStereoType, and returns null when that property is unset.
		/// </summary>
		private static EntityIdentifier GetParentChildElementStereoTypeIdentifier(StereoTypeAggregation entity, ExportContext context)
		{
			IStereoType parentInstance = entity.ChildElementStereoType;
			if (parentInstance != null)
			{
				return new EntityIdentifier(parentInstance.GetType(),
				                            EntityManager.GetIdentifier(parentInstance, context));
			}
			return null;
		}
		
		/// <summary>
		/// Does the same for ParentElementStereoType, giving null when no parent stereotype is set.
		/// </summary>
		private EntityIdentifier GetAssociatedParentElementStereoTypeIdentifier(StereoTypeAggregation entity, ExportContext context)
		{
			IStereoType parentInstance = entity.ParentElementStereoType;
			if (parentInstance == null)
			{
				return null;
			}
			return new EntityIdentifier(parentInstance.GetType(), EntityManager.GetIdentifier(parentInstance, context));
		}

		/// <inheritdoc />
		public override bool IsBuildIn(StereoTypeAggregation entity, ExportContext context)
		{
			return entity.BuildIn;
		}
	}
}
