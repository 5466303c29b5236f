/*
 * Exports QueryInstance entities to XMI, with every step first calling the matching step of
 * context.IElementExportInstance so the shared element data comes before the query-instance data.
 * Export runs in two phases. In the mark phase, MarkDependencies marks the referenced query type
 * and the create target, and MarkChildren marks each ContextElements child and records it under
 * the "ContextElements" key. In the write phase, WriteXmiObjectElements reads the children back
 * under that same key, so marking has to finish before writing. Attribute writers emit scalar
 * values, plus references as XMI ids produced by other exporters held in the context.
 */
#region Using Directives
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{

	/// <summary>
	/// Exporter bound to QueryInstance and ExportContext; it keeps no state of its own, so every
	/// call depends only on the entity and the context passed in.
	/// </summary>
	public class QueryInstanceExport : EntityExportBase<QueryInstance,ExportContext>
	{

		/// <summary>
		/// Writes the base element attributes, then this entity's own. WhereConditions,
		/// ExecutionKind and the four Show flags are written unconditionally. Every other attribute
		/// needs ExportProperty to allow it and a non-null or present value; otherwise it is left
		/// out of the output.
		/// </summary>
		public override void WriteXmiValueAttributes(QueryInstance entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("WhereConditions", entity.WhereConditions);
			// The enum goes through the context's XmlEnumConvert, so its text form is whatever
			// that converter defines rather than the enum's ToString.
			writer.WriteAttributeString("ExecutionKind", context.XmlEnumConvert.ToString(entity.ExecutionKind));
			
			if (ExportProperty("ContextMenuConfiguration", context ))
			{
				if (entity.ContextMenuConfiguration != null)
				{
					writer.WriteAttributeString("ContextMenuConfiguration", entity.ContextMenuConfiguration);
				}
			}
			
			if (ExportProperty("Icon", context ))
			{
				if (entity.Icon != null)
				{
					// Raw icon bytes are stored as Base64 text, for example bytes 1, 2, 3 become
					// "AQID".
					writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
				}
			}
			
			if (ExportProperty("ToCreateEntityType", context ))
			{
				if (entity.ToCreateEntityType != null)
				{
					writer.WriteAttributeString("ToCreateEntityType", entity.ToCreateEntityType);
				}
			}
			
			if (ExportProperty("ToCreateEntityStereotype", context ))
			{
				if (entity.ToCreateEntityStereotype != null)
				{
					writer.WriteAttributeString("ToCreateEntityStereotype", entity.ToCreateEntityStereotype);
				}
			}
			// XmlConvert writes booleans as lowercase "true" or "false", which differs from
			// bool.ToString's "True".
			writer.WriteAttributeString("ShowToCreateEntityRow", XmlConvert.ToString(entity.ShowToCreateEntityRow));
			
			if (ExportProperty("ToCreateEntityDefaultValues", context ))
			{
				if (entity.ToCreateEntityDefaultValues != null)
				{
					writer.WriteAttributeString("ToCreateEntityDefaultValues", entity.ToCreateEntityDefaultValues);
				}
			}
			writer.WriteAttributeString("ShowMultiLineRTF", XmlConvert.ToString(entity.ShowMultiLineRTF));
			
			if (ExportProperty("ContextWhereConditions", context ))
			{
				if (entity.ContextWhereConditions != null)
				{
					writer.WriteAttributeString("ContextWhereConditions", entity.ContextWhereConditions);
				}
			}
			writer.WriteAttributeString("ShowRowNumbers", XmlConvert.ToString(entity.ShowRowNumbers));
			
			if (ExportProperty("GridPagingIsEnabled", context ))
			{
				// Nullable value: a null leaves the attribute out entirely, so a reader can tell
				// unset apart from false.
				if(entity.GridPagingIsEnabled.HasValue)
				{
					writer.WriteAttributeString("GridPagingIsEnabled", XmlConvert.ToString(entity.GridPagingIsEnabled.Value));
				}
			}
			
			if (ExportProperty("GridPagingDefaultSize", context ))
			{
				if(entity.GridPagingDefaultSize.HasValue)
				{
					// XmlConvert formats the integer without culture, so 25 is written as "25".
					writer.WriteAttributeString("GridPagingDefaultSize", XmlConvert.ToString(entity.GridPagingDefaultSize.Value));
				}
			}
			writer.WriteAttributeString("ShowRTFAsPlainText", XmlConvert.ToString(entity.ShowRTFAsPlainText));
		}

		/// <summary>
		/// Reference attributes hold XMI ids instead of values. QueryType is always written through
		/// the query-type exporter. ToCreateEntityTarget is typed IElement, so its id comes from
		/// the element exporter, and only when ExportReferenceEntity allows it and the target is
		/// set.
		/// </summary>
		public override void WriteXmiReferenceAttributes(QueryInstance entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			writer.WriteAttributeString("QueryType", context.QueryTypeExportInstance.GetXmiId(entity.QueryType, context));
			if (ExportReferenceEntity(entity, "ToCreateEntityTarget", context))
			{
				if (entity.ToCreateEntityTarget != null)
				{
					writer.WriteAttributeString("ToCreateEntityTarget", context.IElementExportInstance.GetXmiId(entity.ToCreateEntityTarget, context));
				}
			}
		}

		/// <summary>
		/// Adds no file-stream references of its own and only forwards to the element exporter.
		/// </summary>
		public override void WriteFileStreamReferences(QueryInstance entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(QueryInstance entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Each ContextElements child recorded during MarkChildren is written by the exporter for
		/// that child's runtime type, nested under the "ContextElements" role name.
		/// </summary>
		public override void WriteXmiObjectElements(QueryInstance entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			foreach (EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ContextElements", context))
			{
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ContextElements", writer, context);
			}
		}
		public override void MarkDependencies(QueryInstance entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// process base class
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

			// export the associated entities for one-to-x references
			EntityIdentifier associatedQueryTypeIdentifier = GetAssociatedQueryTypeIdentifier(entity, context);
			context.GetExporterInstance(associatedQueryTypeIdentifier.Type).MarkForExport(associatedQueryTypeIdentifier, context);;
			// The helper returns null when ExportReferenceEntity excludes the target or none is
			// set, and no mark is made in either case.
			EntityIdentifier associatedToCreateEntityTargetIdentifier = GetAssociatedToCreateEntityTargetIdentifier(entity, context);
			if (associatedToCreateEntityTargetIdentifier != null)
			{
				context.GetExporterInstance(associatedToCreateEntityTargetIdentifier.Type).MarkForExport(associatedToCreateEntityTargetIdentifier, context);;
			}
		}
		/// <summary>
		/// MarkForExportWithChildren lets each child's own subtree be marked too.
		/// AddMarkedChildEntity then links the child to this parent so WriteXmiObjectElements can
		/// find it later.
		/// </summary>
		public override void MarkChildren(QueryInstance entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// process base class
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
			// export the children
			foreach (EntityIdentifier childIdentifier in GetChildContextElementsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "ContextElements", childIdentifier, context);
			}
		}

		/// <summary>
		/// Uuid, Ouid and Cuid all come from the element exporter, so a query instance has the same
		/// identity as its element part.
		/// </summary>
		public override string GetUuid(QueryInstance entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}
		public override string GetOuid(QueryInstance entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}
		public override string GetCuid(QueryInstance entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns the revision point id of the latest revision in the context's NHibernate
		/// session, or -1 when the entity has no revision.
		/// </summary>
		public override Int64 GetLastRevisionId(QueryInstance entity, ExportContext context)
		{
			QueryInstanceRevision rev = entity.GetLastRevision(context.NHibernateSession);
			if (rev != null)
			{
				return rev.QueryInstanceRevisionPointId;
			}

			return -1;
		}

		/// <summary>
		/// Unlike the target helper, this one performs no ExportReferenceEntity check and returns
		/// null only when no query type is set.
		/// </summary>
		private EntityIdentifier GetAssociatedQueryTypeIdentifier(QueryInstance entity, ExportContext context)
		{
			QueryType associatedEntity = entity.QueryType;
			if (associatedEntity == null)
			{
				return null;
			}

			return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
		}
		/// <summary>
		/// Returns no identifiers when ExportChildEntities excludes the ContextElements collection;
		/// otherwise it collects one identifier per child that is not ignored.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildContextElementsIdentifiers(QueryInstance entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "ContextElements", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}
			// The filter accepts every element, so only IgnoreChildByExport removes children.
			Func<QueryInstanceContextElement, bool> filter = delegate(QueryInstanceContextElement childEntityInstance) { return true; };
			Collection<EntityIdentifier> childIdentifers = new Collection<EntityIdentifier>();
			foreach (QueryInstanceContextElement childEntity in entity.ContextElements.Where(filter))
			{
				// Children are skipped by role key "QueryInstance.ContextElements" together with
				// the child's Id.
				if (!context.IgnoreChildByExport("QueryInstance.ContextElements", childEntity.Id))
				{
					var ids = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
					childIdentifers.Add(ids);
				}
			}
			return childIdentifers;
		}
		private EntityIdentifier GetAssociatedToCreateEntityTargetIdentifier(QueryInstance entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ToCreateEntityTarget", context))
			{
				return null;
			}
			IElement associatedEntity = entity.ToCreateEntityTarget;
			if (associatedEntity == null)
			{
				return null;
			}

            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
		}


        /// <summary>
        /// For the four model-fragment export types, children are not forced; they are exported
        /// only if they are reached as dependencies. Every other export type calls
        /// ForceChildExport.
        /// </summary>
        public override void MarkAdditionalDependencies(QueryInstance entity, EntityIdentifier entityIdentifier, ExportContextBase context)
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
