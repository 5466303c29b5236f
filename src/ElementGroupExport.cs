/*
 * Exports ElementGroup entities to XMI by handing the shared element parts to the exporter in
 * context.IElementExportInstance and adding the group's own Content and Constraint attributes and
 * its two child collections, GroupItems and ElementGroupCriteria. Children are handled in two
 * passes. MarkChildren collects each child's identifier, asks that child's exporter to mark it
 * with its own children, and records it under the parent with its collection name.
 * WriteXmiObjectElements later reads back only those recorded identifiers and has each child's
 * exporter write it as a nested element, so marking has to run before writing. The UUID, OUID and
 * CUID are taken unchanged from the element exporter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	#region Exports

	public class ElementGroupExport : EntityExportBase<ElementGroup, ExportContext>
	{
		#region Methods

		public override void WriteXmiValueAttributes(ElementGroup entity, XmlWriter writer, ExportContext context)
		{
			// Element-level attributes go first, so they come before Content and Constraint on the
			// written element.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// An attribute is written only when the context allows the property and the value is
			// non-null; a null value leaves the attribute out entirely rather than writing an
			// empty one.
			if (this.ExportProperty("Content", context) && entity.Content is not null)
				writer.WriteAttributeString("Content",  entity.Content);
			if (this.ExportProperty("Constraint", context) && entity.Constraint is not null)
				writer.WriteAttributeString("Constraint",  entity.Constraint);
		}

		public override void WriteXmiReferenceAttributes(ElementGroup entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(ElementGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(ElementGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(ElementGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

			// The collection name must match the one passed to AddMarkedChildEntity in
			// MarkChildren, because only children recorded under that name are returned here. The
			// exporter is picked by each child's runtime type.
			foreach (var groupItemsChildEntityId in base.GetMarkedChildrenIdentifiers(entityIdentifier, "GroupItems", context))
			{
			    context.GetExporterInstance(groupItemsChildEntityId.Type).Write(groupItemsChildEntityId, "GroupItems", writer, context);
			}

			// Criteria are written after the group items, so the nested order is: element-level
			// object elements, then GroupItems, then ElementGroupCriteria.
			foreach (var elementGroupCriteriaChildEntityId in base.GetMarkedChildrenIdentifiers(entityIdentifier, "ElementGroupCriteria", context))
			{
			    context.GetExporterInstance(elementGroupCriteriaChildEntityId.Type).Write(elementGroupCriteriaChildEntityId, "ElementGroupCriteria", writer, context);
			}
		}

		public override void MarkDependencies(ElementGroup entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

		}

		public override void MarkChildren(ElementGroup entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

			foreach (var childEntityIdentifier in this.GetChildGroupItemsIdentifiers(entity, context))
			{
				// The child is marked, with its own children, before it is recorded under this
				// parent for the later write pass.
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				base.AddMarkedChildEntity(entityIdentifier, "GroupItems", childEntityIdentifier, context);
			}
			foreach (var childEntityIdentifier in this.GetChildElementGroupCriteriaIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				base.AddMarkedChildEntity(entityIdentifier, "ElementGroupCriteria", childEntityIdentifier, context);
			}
		}

		public override string GetUuid(ElementGroup entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}


		public override string GetOuid(ElementGroup entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}


		public override string GetCuid(ElementGroup entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns an empty sequence when ExportChildEntities excludes the collection. Otherwise it
		/// pairs each child's runtime type with its identifier and skips any child the context
		/// ignores under the key "ElementGroup.GroupItems". The Where filter lets every item
		/// through.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildGroupItemsIdentifiers(ElementGroup entity, ExportContext context)
		{
			if (!this.ExportChildEntities(entity, "GroupItems", context))
				return Enumerable.Empty<EntityIdentifier>();

			Collection<EntityIdentifier> childEntities = [];
			foreach (var childEntityInstance in entity.GroupItems.Where(childEntityInstance => true))
			{
			    if (context.IgnoreChildByExport("ElementGroup.GroupItems", childEntityInstance.Id))
			        continue;
				var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntities.Add(childEntityIdentifier);
			}
			return childEntities;
		}
		/// <summary>
		/// Returns the ElementGroupRevisionPointId of the latest revision, or -1 when the entity
		/// has no revision.
		/// </summary>
		public override long GetLastRevisionId(ElementGroup entity, ExportContext context)
		{
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision is not null)
				return lastRevision.ElementGroupRevisionPointId;

			return -1;
		}
		/// <summary>
		/// Works like the GroupItems lookup, using the "ElementGroup.ElementGroupCriteria" key for
		/// ignored children.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildElementGroupCriteriaIdentifiers(ElementGroup entity, ExportContext context)
		{
			if (!this.ExportChildEntities(entity, "ElementGroupCriteria", context))
				return Enumerable.Empty<EntityIdentifier>();

			Collection<EntityIdentifier> childEntities = [];
			foreach (var childEntityInstance in entity.ElementGroupCriteria.Where(childEntityInstance => true))
			{
			    if (context.IgnoreChildByExport("ElementGroup.ElementGroupCriteria", childEntityInstance.Id))
			        continue;
				var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntities.Add(childEntityIdentifier);
			}
			return childEntities;
		}

		#endregion Methods
	}

	#endregion Exports
}
