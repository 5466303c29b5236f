/*
 * Writes HierarchicalQueryJoin entities to XMI, where joins form a tree: a join may hang off a
 * parent query, off a parent join, or both, and holds nested joins under "QueryJoins". Navigation
 * property and type name are always written, while two optional strings and two stereotype
 * references appear only when the export settings allow them and they are non-null. Marking runs
 * both ways: MarkDependencies marks existing parents and referenced stereotypes and files this
 * join under each parent, while MarkChildren marks each child join with its own subtree and files
 * it under this join. WriteXmiObjectElements then writes only the children filed during marking,
 * so a child that was not marked first is not written.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class HierarchicalQueryJoinExport : EntityExportBase<HierarchicalQueryJoin, ExportContext>
	{
		public override void WriteXmiValueAttributes(HierarchicalQueryJoin entity, XmlWriter writer, ExportContext context)
		{
			// These two are written without a null check; XmlWriter writes a null value as an
			// empty attribute.
			writer.WriteAttributeString("NavigationProperty", entity.NavigationProperty);
			writer.WriteAttributeString("EntityOrWrapperTypeFullName", entity.EntityOrWrapperTypeFullName);
			// An optional attribute is left out both when ExportProperty excludes it and when its
			// value is null, so the output does not tell the two cases apart.
			if (ExportProperty("SourceArtifactPropertyName", context))
			{
				if (entity.SourceArtifactPropertyName != null)
				{
					writer.WriteAttributeString("SourceArtifactPropertyName", entity.SourceArtifactPropertyName);
				}
			}
			if (ExportProperty("DerivedEntityOrWrapperTypeFullName", context))
			{
				if (entity.DerivedEntityOrWrapperTypeFullName != null)
				{
					writer.WriteAttributeString("DerivedEntityOrWrapperTypeFullName", entity.DerivedEntityOrWrapperTypeFullName);
				}
			}
		}

		public override void WriteXmiReferenceAttributes(HierarchicalQueryJoin entity, XmlWriter writer, ExportContext context)
		{
			// The same two-step gate as for the optional values; the stereotype's XMI id comes
			// from the context's IStereoTypeExportInstance.
			if (ExportReferenceEntity(entity, "ContextStereoType", context))
			{
				if (entity.ContextStereoType != null)
				{
					writer.WriteAttributeString("ContextStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.ContextStereoType, context));
				}
			}
			if (ExportReferenceEntity(entity, "DerivedContextStereoType", context))
			{
				if (entity.DerivedContextStereoType != null)
				{
					writer.WriteAttributeString("DerivedContextStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.DerivedContextStereoType, context));
				}
			}
		}

		public override void WriteFileStreamReferences(HierarchicalQueryJoin entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(HierarchicalQueryJoin entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(HierarchicalQueryJoin entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Reads the identifiers filed under "QueryJoins" for this join during MarkChildren,
			// not entity.QueryJoins. The ExportChildEntities and IgnoreChildByExport filters
			// applied there therefore also decide what is written.
			var childQueryJoins = GetMarkedChildrenIdentifiers(entityIdentifier, "QueryJoins", context);
			foreach (var childQueryJoin in childQueryJoins)
			{
				// Each child goes through the exporter for its runtime type and is written under
				// the element name "QueryJoins".
				context.GetExporterInstance(childQueryJoin.Type).Write(childQueryJoin, "QueryJoins", writer, context);
			}
		}

		public override void MarkDependencies(HierarchicalQueryJoin entity, EntityIdentifier entityIdentifier, ExportContext context)
		{

			// The two parent checks are independent. A join with both ParentQuery and
			// ParentQueryJoin is marked under "QueryJoins" of each parent, and HasParent stays
			// unset when neither exists.
			var parentParentQueryIdentifier = GetParentParentQueryIdentifier(entity, context);
			if (parentParentQueryIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentParentQueryIdentifier.Type).MarkForExport(parentParentQueryIdentifier, context);
				AddMarkedChildEntity(parentParentQueryIdentifier, "QueryJoins", entityIdentifier, context);
			}

			var parentParentQueryJoinIdentifier = GetParentParentQueryJoinIdentifier(entity, context);
			if (parentParentQueryJoinIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentParentQueryJoinIdentifier.Type).MarkForExport(parentParentQueryJoinIdentifier, context);
				AddMarkedChildEntity(parentParentQueryJoinIdentifier, "QueryJoins", entityIdentifier, context);
			}

			// The lookup returns null when ExportReferenceEntity excludes the reference, so an
			// excluded stereotype is neither marked here nor written by
			// WriteXmiReferenceAttributes.
			var associatedContextStereoTypeIdentifier = GetAssociatedContextStereoTypeIdentifier(entity, context);
			if (associatedContextStereoTypeIdentifier != null)
			{
				context.GetExporterInstance(associatedContextStereoTypeIdentifier.Type).MarkForExport(associatedContextStereoTypeIdentifier, context);
			}

			var associatedDerivedContextStereoTypeIdentifier = GetAssociatedDerivedContextStereoTypeIdentifier(entity, context);
			if (associatedDerivedContextStereoTypeIdentifier != null)
			{
				context.GetExporterInstance(associatedDerivedContextStereoTypeIdentifier.Type).MarkForExport(associatedDerivedContextStereoTypeIdentifier, context);
			}
		}

		public override void MarkChildren(HierarchicalQueryJoin entity, EntityIdentifier entityIdentifier, ExportContext context)
		{

			// Child identifiers may already be filtered, and the result is empty when
			// ExportChildEntities refuses the collection.
			var childQueryJoinsIdentifiers = GetChildQueryJoinsIdentifiers(entity, context);
			foreach (var childQueryJoinIdentifier in childQueryJoinsIdentifiers)
			{
				// Children use MarkForExportWithChildren so the whole join subtree below is
				// marked; parents above use plain MarkForExport.
				context.GetExporterInstance(childQueryJoinIdentifier.Type).MarkForExportWithChildren(childQueryJoinIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "QueryJoins", childQueryJoinIdentifier, context);
			}
		}

		private IEnumerable<EntityIdentifier> GetChildQueryJoinsIdentifiers(HierarchicalQueryJoin entity, ExportContext context)
		{
			// Returns an empty sequence when the "QueryJoins" collection is excluded from export,
			// so MarkChildren marks and files nothing.
			if (!ExportChildEntities(entity, "QueryJoins", context)) return Enumerable.Empty<EntityIdentifier>();
			// This predicate accepts every child, so only IgnoreChildByExport below removes any.
			Func<HierarchicalQueryJoin, bool> childEntityPredicateByEntity = childEntityInstance =>
			{
				return true;
			};
			var childQueryJoinsIdentifiers = new Collection<EntityIdentifier>();
			foreach (var childQueryJoin in entity.QueryJoins.Where(childEntityPredicateByEntity))
			{
				// Skips children whose Id the context lists under
				// "HierarchicalQueryJoin.QueryJoins". For example, with three child joins and one
				// listed id, two identifiers are returned.
				if (context.IgnoreChildByExport("HierarchicalQueryJoin.QueryJoins", childQueryJoin.Id))
				{
					continue;
				}
				var childQueryJoinIdentifier = new EntityIdentifier(childQueryJoin.GetType(), EntityManager.GetIdentifier(childQueryJoin, context));
				childQueryJoinsIdentifiers.Add(childQueryJoinIdentifier);
			}
			return childQueryJoinsIdentifiers;
		}
		public override String GetUuid(HierarchicalQueryJoin entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override String GetOuid(HierarchicalQueryJoin entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Null when the join has no ParentQuery; MarkDependencies then skips that parent.
		/// </summary>
		private static EntityIdentifier GetParentParentQueryIdentifier(HierarchicalQueryJoin entity, ExportContext context)
		{

			var parentQuery = entity.ParentQuery;
			if (parentQuery != null)
			{
				return new EntityIdentifier(parentQuery.GetType(), EntityManager.GetIdentifier(parentQuery, context));
			}

			return null;
		}

		public override String GetCuid(HierarchicalQueryJoin entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Null when the join has no ParentQueryJoin, as with a join directly under a query.
		/// </summary>
		private static EntityIdentifier GetParentParentQueryJoinIdentifier(HierarchicalQueryJoin entity, ExportContext context)
		{

			var parentQueryJoin = entity.ParentQueryJoin;
			if (parentQueryJoin != null)
			{
				return new EntityIdentifier(parentQueryJoin.GetType(), EntityManager.GetIdentifier(parentQueryJoin, context));
			}

			return null;
		}
		public override Int64 GetLastRevisionId(HierarchicalQueryJoin entity, ExportContext context)
		{
			var entityRevision = entity.GetLastRevision(context.NHibernateSession);
			// -1L stands for a join with no revision in the context's NHibernate session.
			return entityRevision != null ? entityRevision.HierarchicalQueryJoinRevisionPointId : -1L;
		}

		/// <summary>
		/// The export-settings check comes before the null check, so an excluded reference yields
		/// null even when it is set.
		/// </summary>
		private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(HierarchicalQueryJoin entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ContextStereoType", context)) return null;

			var contextStereoType = entity.ContextStereoType;
			return contextStereoType != null ? new EntityIdentifier(contextStereoType.GetType(), EntityManager.GetIdentifier(contextStereoType, context)) : null;
		}

		private EntityIdentifier GetAssociatedDerivedContextStereoTypeIdentifier(HierarchicalQueryJoin entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "DerivedContextStereoType", context)) return null;

			var derivedContextStereoType = entity.DerivedContextStereoType;
			return derivedContextStereoType != null ? new EntityIdentifier(derivedContextStereoType.GetType(), EntityManager.GetIdentifier(derivedContextStereoType, context)) : null;
		}
	}
}
