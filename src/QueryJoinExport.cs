/*
 * Exports QueryJoin entities to XMI. Every step first calls the same step on
 * context.IElementExportInstance and then adds the join's own data: two text attributes, plus an
 * optional ContextStereoType reference written as an XMI id. In the mark phase that stereotype is
 * marked as a dependency. The join adds no children, file streams or object elements of its own.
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
	public class QueryJoinExport : EntityExportBase<QueryJoin,ExportContext>
	{

		/// <summary>
		/// Both attributes are written with no ExportProperty check or null check.
		/// </summary>
		public override void WriteXmiValueAttributes(QueryJoin entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("NavigationProperty", entity.NavigationProperty);
			writer.WriteAttributeString("TargetElementFullName", entity.TargetElementFullName);

		}

		/// <summary>
		/// The stereotype reference is written only if ExportReferenceEntity allows it and a
		/// stereotype is set, using the id produced by the stereotype exporter.
		/// </summary>
		public override void WriteXmiReferenceAttributes(QueryJoin entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			if (ExportReferenceEntity(entity, "ContextStereoType", context))
			{
				if (entity.ContextStereoType != null)
				{
					writer.WriteAttributeString("ContextStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.ContextStereoType, context));
				}
			}
		}

		/// <summary>
		/// File streams and object elements come only from the element exporter.
		/// </summary>
		public override void WriteFileStreamReferences(QueryJoin entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(QueryJoin entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(QueryJoin entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}
		/// <summary>
		/// Marks the context stereotype for export through the exporter for its runtime type. The
		/// helper's null result, for an excluded or unset reference, skips the mark.
		/// </summary>
		public override void MarkDependencies(QueryJoin entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// process base class
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

			// export the associated entities for one-to-x references
			EntityIdentifier associatedContextStereoTypeIdentifier = GetAssociatedContextStereoTypeIdentifier(entity, context);
			if (associatedContextStereoTypeIdentifier != null)
			{
				context.GetExporterInstance(associatedContextStereoTypeIdentifier.Type).MarkForExport(associatedContextStereoTypeIdentifier, context);;
			}
		}
		/// <summary>
		/// Marks the base element's children only, because a join has no child collection of its
		/// own.
		/// </summary>
		public override void MarkChildren(QueryJoin entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// process base class
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(QueryJoin entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}
		public override string GetOuid(QueryJoin entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}
		public override string GetCuid(QueryJoin entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns the latest revision point id, or -1 when the session finds no revision.
		/// </summary>
		public override Int64 GetLastRevisionId(QueryJoin entity, ExportContext context)
		{
			QueryJoinRevision rev = entity.GetLastRevision(context.NHibernateSession);
			if (rev != null)
			{
				return rev.QueryJoinRevisionPointId;
			}

			return -1;
		}

		/// <summary>
		/// Returns null if the reference is excluded from export or unset; otherwise it builds an
		/// identifier from the runtime type and the EntityManager identifier.
		/// </summary>
		private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(QueryJoin entity, ExportContext context)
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


    }
}
