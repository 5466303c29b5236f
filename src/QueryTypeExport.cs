/*
 * Exports QueryType entities to XMI, layering the query-type data on top of what
 * context.IElementExportInstance writes and marks. Value attributes include two unconditional
 * names and an optional navigation property. There are two optional references, DetailQueryType
 * and ContextStereoType, and each is written as an XMI id only when ExportReferenceEntity allows
 * it. In the mark phase the same two references are marked as dependencies. For non-fragment
 * exports, MarkAdditionalDependencies also forces children to be exported.
 */
#region Using Directives
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class QueryTypeExport : EntityExportBase<QueryType,ExportContext>
	{

		/// <summary>
		/// ContextElementFullName and QueryServiceId are always written. ToDetailNavigationProperty
		/// is written only when ExportProperty allows it and the value is non-null.
		/// </summary>
		public override void WriteXmiValueAttributes(QueryType entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("ContextElementFullName", entity.ContextElementFullName);
			writer.WriteAttributeString("QueryServiceId", entity.QueryServiceId);
			
			if (ExportProperty("ToDetailNavigationProperty", context ))
			{
				if (entity.ToDetailNavigationProperty != null)
				{
					writer.WriteAttributeString("ToDetailNavigationProperty", entity.ToDetailNavigationProperty);
				}
			}
		}

		public override void WriteXmiReferenceAttributes(QueryType entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// DetailQueryType points to another QueryType, so its id comes from the context's
			// query-type exporter.
			if (ExportReferenceEntity(entity, "DetailQueryType", context))
			{
				if (entity.DetailQueryType != null)
				{
					writer.WriteAttributeString("DetailQueryType", context.QueryTypeExportInstance.GetXmiId(entity.DetailQueryType, context));
				}
			}
			// The stereotype id comes from the stereotype exporter, following the same
			// allow-and-non-null rule.
			if (ExportReferenceEntity(entity, "ContextStereoType", context))
			{
				if (entity.ContextStereoType != null)
				{
					writer.WriteAttributeString("ContextStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.ContextStereoType, context));
				}
			}
		}

		/// <summary>
		/// File streams and object elements are taken entirely from the element exporter.
		/// </summary>
		public override void WriteFileStreamReferences(QueryType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(QueryType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(QueryType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}
		/// <summary>
		/// Marks the detail query type and the context stereotype independently of each other. Each
		/// one is marked only when its helper returns an identifier, which requires the reference
		/// to be allowed and set.
		/// </summary>
		public override void MarkDependencies(QueryType entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// process base class
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

			// export the associated entities for one-to-x references
			EntityIdentifier associatedDetailQueryTypeIdentifier = GetAssociatedDetailQueryTypeIdentifier(entity, context);
			if (associatedDetailQueryTypeIdentifier != null)
			{
				context.GetExporterInstance(associatedDetailQueryTypeIdentifier.Type).MarkForExport(associatedDetailQueryTypeIdentifier, context);;
			}
			EntityIdentifier associatedContextStereoTypeIdentifier = GetAssociatedContextStereoTypeIdentifier(entity, context);
			if (associatedContextStereoTypeIdentifier != null)
			{
				context.GetExporterInstance(associatedContextStereoTypeIdentifier.Type).MarkForExport(associatedContextStereoTypeIdentifier, context);;
			}
		}
		/// <summary>
		/// Marks the base element's children only; a query type defines no child collection here.
		/// </summary>
		public override void MarkChildren(QueryType entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// process base class
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(QueryType entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}
		public override string GetOuid(QueryType entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}
		public override string GetCuid(QueryType entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns the latest revision point id from the context's NHibernate session, or -1 when
		/// there is none.
		/// </summary>
		public override Int64 GetLastRevisionId(QueryType entity, ExportContext context)
		{
			QueryTypeRevision rev = entity.GetLastRevision(context.NHibernateSession);
			if (rev != null)
			{
				return rev.QueryTypeRevisionPointId;
			}

			return -1;
		}

		/// <summary>
		/// Returns null when ExportReferenceEntity excludes DetailQueryType or no detail query type
		/// is set.
		/// </summary>
		private EntityIdentifier GetAssociatedDetailQueryTypeIdentifier(QueryType entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "DetailQueryType", context))
			{
				return null;
			}
			QueryType associatedEntity = entity.DetailQueryType;
			if (associatedEntity == null)
			{
				return null;
			}

			return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
		}
		/// <summary>
		/// Uses the same null rules as the detail helper, applied to the ContextStereoType
		/// reference.
		/// </summary>
		private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(QueryType entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ContextStereoType", context))
			{
				return null;
			}
			IStereoType associatedEntity = entity.ContextStereoType;
			if (associatedEntity == null)
			{
				return null;
			}

			return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
		}


        /// <summary>
        /// Skips ForceChildExport for the four model-fragment export types, whose children are
        /// exported only as dependencies; all other export types force child export.
        /// </summary>
        public override void MarkAdditionalDependencies(QueryType entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            switch (context.ExportType)
            {
                case ExportType.ModelFragment:
                case ExportType.ModelFragmentReuse:
                case ExportType.ModelFragmentNew:
                case ExportType.ModelFragmentUpgrade: break; //do NOT force child export, but export children by dependencies
                default: ForceChildExport(entity, entityIdentifier, context); break;
            }
        }
    }
}
