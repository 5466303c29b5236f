/*
 * Writes a HierarchicalQueryContextElement to XMI and marks the entities it depends on for export.
 * The output holds no value attributes, nested elements or file streams, only one reference
 * attribute holding the XMI id of the linked context element. Marking flags the entity as having a
 * parent, has the owning hierarchical query marked through the exporter for its runtime type, and
 * files this entity under that query's "ContextElements" children. It then marks the linked
 * context element the same way. Identifiers are rendered with XmlConvert, and the last revision id
 * falls back to -1.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class HierarchicalQueryContextElementExport : EntityExportBase<HierarchicalQueryContextElement, ExportContext>
	{
		public override void WriteXmiValueAttributes(HierarchicalQueryContextElement entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiReferenceAttributes(HierarchicalQueryContextElement entity, XmlWriter writer, ExportContext context)
		{
			// The id is resolved by the context's IElementExportInstance, not here; this attribute
			// is written with no ExportReferenceEntity check and no null check on ContextElement.
			writer.WriteAttributeString("ContextElement", context.IElementExportInstance.GetXmiId(entity.ContextElement, context));
		}

		public override void WriteFileStreamReferences(HierarchicalQueryContextElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(HierarchicalQueryContextElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(HierarchicalQueryContextElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void MarkDependencies(HierarchicalQueryContextElement entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Pairs the runtime type of the owning query with its EntityManager identifier, so
			// GetExporterInstance below picks the exporter for the actual type.
			var parentHierarchicalQueryIdentifier = GetParentHierarchicalQueryIdentifier(entity, context);
			// Set before the parent is marked and the child link is recorded, so the identifier
			// already carries the flag when it is filed under the parent.
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentHierarchicalQueryIdentifier.Type).MarkForExport(parentHierarchicalQueryIdentifier, context);
			// Files this identifier under the parent's "ContextElements" key;
			// GetMarkedChildrenIdentifiers reads children back by such a key when the parent is
			// written, as HierarchicalQueryJoinExport does with "QueryJoins".
			AddMarkedChildEntity(parentHierarchicalQueryIdentifier, "ContextElements", entityIdentifier, context);
			// The linked context element is only marked, not registered as a child, so it is
			// exported on its own rather than nested here.
			var associatedContextElementTechnicalId = GetAssociatedContextElementIdentifier(entity, context);
			context.GetExporterInstance(associatedContextElementTechnicalId.Type).MarkForExport(associatedContextElementTechnicalId, context);
		}

		public override void MarkChildren(HierarchicalQueryContextElement entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override String GetUuid(HierarchicalQueryContextElement entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Returns null when the entity has no HierarchicalQuery; otherwise builds the identifier
		/// from the query's runtime type and EntityManager identifier.
		/// </summary>
		private static EntityIdentifier GetParentHierarchicalQueryIdentifier(HierarchicalQueryContextElement entity, ExportContext context)
		{

			var hierarchicalQuery = entity.HierarchicalQuery;
			if (hierarchicalQuery != null)
			{
				return new EntityIdentifier(hierarchicalQuery.GetType(), EntityManager.GetIdentifier(hierarchicalQuery, context));
			}

			return null;
		}
		public override String GetOuid(HierarchicalQueryContextElement entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Same pattern as the parent lookup: null when ContextElement is unset, else the runtime
		/// type plus EntityManager identifier.
		/// </summary>
		private EntityIdentifier GetAssociatedContextElementIdentifier(HierarchicalQueryContextElement entity, ExportContext context)
		{
		  var contextElement = entity.ContextElement;
		  return contextElement != null ? new EntityIdentifier(contextElement.GetType(), EntityManager.GetIdentifier(contextElement, context)) : null;
		}
		public override String GetCuid(HierarchicalQueryContextElement entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		public override Int64 GetLastRevisionId(HierarchicalQueryContextElement entity, ExportContext context)
		{
			// The revision is looked up through the context's NHibernate session; -1L marks an
			// entity with no revision, since a real revision point id is read from the returned
			// revision.
			var entityRevision = entity.GetLastRevision(context.NHibernateSession);
			return entityRevision != null ? entityRevision.HierarchicalQueryContextElementRevisionPointId : -1L;
		}
	}
}
