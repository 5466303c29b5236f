/*
 * Writes a HierarchicalQueryProperty to XMI as a child of its hierarchical query, with an optional
 * reference to the join it uses. Names, position and the two flags are always written, and enums
 * go through the context's XmlEnumConvert. Sort index, calculated type name and layout settings
 * appear only when ExportProperty allows them and they are non-null. MarkDependencies files the
 * property under the owning query's "QueryProperties" children and marks the referenced join. A
 * property has no children, nested elements or file streams, so those members stay empty.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class HierarchicalQueryPropertyExport : EntityExportBase<HierarchicalQueryProperty, ExportContext>
	{
		public override void WriteXmiValueAttributes(HierarchicalQueryProperty entity, XmlWriter writer, ExportContext context)
		{
			writer.WriteAttributeString("DisplayName", entity.DisplayName);
			writer.WriteAttributeString("PropertyName", entity.PropertyName);
			// Enum text comes from the context's XmlEnumConvert, so the export context decides how
			// enum values appear; SortOrder and DateTimeFormat use the same converter.
			writer.WriteAttributeString("PropertyKind", context.XmlEnumConvert.ToString(entity.PropertyKind));
			if (ExportProperty("SortIndex", context))
			{
				// SortIndex is nullable, and .Value is read only after the null check; for
				// example, a SortIndex of 3 is written as "3", and a null leaves the attribute
				// out.
				if (entity.SortIndex != null)
				{
					writer.WriteAttributeString("SortIndex", XmlConvert.ToString(entity.SortIndex.Value));
				}
			}
			writer.WriteAttributeString("SortOrder", context.XmlEnumConvert.ToString(entity.SortOrder));
			writer.WriteAttributeString("DateTimeFormat", context.XmlEnumConvert.ToString(entity.DateTimeFormat));
			// XmlConvert gives culture-independent text, so the number looks the same whatever the
			// current culture.
			writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
			if (ExportProperty("CalculatedPropertyFullTypeName", context))
			{
				if (entity.CalculatedPropertyFullTypeName != null)
				{
					writer.WriteAttributeString("CalculatedPropertyFullTypeName", entity.CalculatedPropertyFullTypeName);
				}
			}
			if (ExportProperty("LayoutSettings", context))
			{
				if (entity.LayoutSettings != null)
				{
					writer.WriteAttributeString("LayoutSettings", entity.LayoutSettings);
				}
			}
			// XmlConvert writes booleans as lowercase "true" or "false".
			writer.WriteAttributeString("IsReadOnly", XmlConvert.ToString(entity.IsReadOnly));
			writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
		}

		public override void WriteXmiReferenceAttributes(HierarchicalQueryProperty entity, XmlWriter writer, ExportContext context)
		{
			if (ExportReferenceEntity(entity, "QueryJoin", context))
			{
				if (entity.QueryJoin != null)
				{
					// The join's XMI id is resolved by the context's
					// HierarchicalQueryJoinExportInstance.
					writer.WriteAttributeString("QueryJoin", context.HierarchicalQueryJoinExportInstance.GetXmiId(entity.QueryJoin, context));
				}
			}
		}

		public override void WriteFileStreamReferences(HierarchicalQueryProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(HierarchicalQueryProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(HierarchicalQueryProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void MarkDependencies(HierarchicalQueryProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The parent comes from HierarchicalQuery; HasParent is set on every call here, while
			// the join exporter sets it only when a parent exists.
			var parentHierarchicalQueryIdentifier = GetParentHierarchicalQueryIdentifier(entity, context);
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentHierarchicalQueryIdentifier.Type).MarkForExport(parentHierarchicalQueryIdentifier, context);
			// Files this property under the parent's "QueryProperties" key, from which the parent
			// side reads its marked children back.
			AddMarkedChildEntity(parentHierarchicalQueryIdentifier, "QueryProperties", entityIdentifier, context);

			// This is null when ExportReferenceEntity excludes QueryJoin or none is set, matching
			// when WriteXmiReferenceAttributes leaves the attribute out.
			var associatedQueryJoinIdentifier = GetAssociatedQueryJoinIdentifier(entity, context);
			if (associatedQueryJoinIdentifier != null)
			{
				// The join is only marked, not registered as a child, because the property is
				// nested under the query, not under the join.
				context.GetExporterInstance(associatedQueryJoinIdentifier.Type).MarkForExport(associatedQueryJoinIdentifier, context);
			}
		}

		public override void MarkChildren(HierarchicalQueryProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override String GetUuid(HierarchicalQueryProperty entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Null when HierarchicalQuery is unset; otherwise the query's runtime type plus its
		/// EntityManager identifier.
		/// </summary>
		private static EntityIdentifier GetParentHierarchicalQueryIdentifier(HierarchicalQueryProperty entity, ExportContext context)
		{

			var hierarchicalQuery = entity.HierarchicalQuery;
			if (hierarchicalQuery != null)
			{
				return new EntityIdentifier(hierarchicalQuery.GetType(), EntityManager.GetIdentifier(hierarchicalQuery, context));
			}

			return null;
		}
		public override String GetOuid(HierarchicalQueryProperty entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// The export-settings check comes first, so an excluded QueryJoin yields null even when
		/// one is set.
		/// </summary>
		private EntityIdentifier GetAssociatedQueryJoinIdentifier(HierarchicalQueryProperty entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "QueryJoin", context)) return null;

			var queryJoin = entity.QueryJoin;
			return queryJoin != null ? new EntityIdentifier(queryJoin.GetType(), EntityManager.GetIdentifier(queryJoin, context)) : null;
		}
		public override String GetCuid(HierarchicalQueryProperty entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		public override Int64 GetLastRevisionId(HierarchicalQueryProperty entity, ExportContext context)
		{
			// -1L stands for a property with no revision found through the NHibernate session.
			var entityRevision = entity.GetLastRevision(context.NHibernateSession);
			return entityRevision != null ? entityRevision.HierarchicalQueryPropertyRevisionPointId : -1L;
		}
	}
}
