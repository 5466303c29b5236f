using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Generated export methods for QueryProperty
	/// </summary>
	public class QueryPropertyExport : EntityExportBase<QueryProperty, ExportContext>
	{
		/// <summary>
		/// Writes the Xmi value attributes for QueryProperty.
		/// </summary>
		/// <param name="entity">The QueryProperty to write.</param>
		/// <param name="writer">The XmlWriter.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiValueAttributes(QueryProperty entity, XmlWriter writer, ExportContext context)
		{
			// Inherited IElement attributes are written before this record's own ones, so the
			// attribute order is base first, then QueryProperty.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("DisplayName", entity.DisplayName);
			// Enum values go through the context's XmlEnumConvert, so the text written depends on
			// that converter and not on the enum's name.
			writer.WriteAttributeString("PropertyKind", context.XmlEnumConvert.ToString(entity.PropertyKind));
			// SortIndex is the only value attribute that can be switched off by ExportProperty.
			// Every other value is always written.
			if (ExportProperty("SortIndex", context))
			{
				// A null SortIndex writes no attribute at all, so an importer has to read a
				// missing SortIndex as null and not as 0.
				if (entity.SortIndex != null)
				{
					// The cast is only reached after the null check, so it cannot throw.
					// XmlConvert writes the number culture-invariantly, so 12 becomes "12".
					writer.WriteAttributeString("SortIndex", XmlConvert.ToString((int) entity.SortIndex));
				}
			}
			writer.WriteAttributeString("SortOrder", context.XmlEnumConvert.ToString(entity.SortOrder));
			writer.WriteAttributeString("DateTimeFormat", context.XmlEnumConvert.ToString(entity.DateTimeFormat));
			// XmlConvert writes the XML Schema boolean form: "true" or "false" in lower case.
			writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
		}

		/// <summary>
		/// Writes the Xmi reference attributes for QueryProperty.
		/// </summary>
		/// <param name="entity">The QueryProperty to write.</param>
		/// <param name="writer">The XmlWriter.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiReferenceAttributes(QueryProperty entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// When the QueryJoin reference is excluded, the attribute is omitted. This matches
			// MarkDependencies, which then also skips marking the join.
			if (ExportReferenceEntity(entity, "QueryJoin", context))
			{
				if (entity.QueryJoin != null)
				{
					// The value written is the join's XMI id from its own exporter, which ties
					// this attribute to the QueryJoin element written elsewhere in the file.
					writer.WriteAttributeString("QueryJoin", context.QueryJoinExportInstance.GetXmiId(entity.QueryJoin, context));
				}
			}
			if (ExportReferenceEntity(entity, "QueryType", context))
			{
				if (entity.QueryType != null)
				{
					// The value written is the type's XMI id from its own exporter, which ties
					// this attribute to the QueryType element written elsewhere in the file.
					writer.WriteAttributeString("QueryType", context.QueryTypeExportInstance.GetXmiId(entity.QueryType, context));
				}
			}
		}

		/// <summary>
		/// Writes the FileStreamReferences for QueryProperty.
		/// </summary>
		/// <param name="entity">The QueryProperty to write.</param>
		/// <param name="entityIdentifier">The entity identifier for the entity to write.</param>
		/// <param name="writer">The XmlWriter.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreamReferences(QueryProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// QueryProperty adds no file streams of its own, so only the inherited IElement ones
			// are written.
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

		}

		/// <summary>
		/// Writes the FileStreams for QueryProperty.
		/// </summary>
		/// <param name="entity">The QueryProperty to write.</param>
		/// <param name="entityIdentifier">The entity identifier for the entity to write.</param>
		/// <param name="writer">The XmlWriter.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreams(QueryProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

		}

		/// <summary>
		/// Writes the XmiObject elements for QueryProperty.
		/// </summary>
		/// <param name="entity">The QueryProperty to write.</param>
		/// <param name="entityIdentifier">The entity identifier for the entity to write.</param>
		/// <param name="writer">The XmlWriter.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiObjectElements(QueryProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

		}

		/// <summary>
		/// Mark entity dependencies for QueryProperty.
		/// </summary>
		/// <param name="entity">The QueryProperty to write.</param>
		/// <param name="entityIdentifier">The entity identifier for the entity to write.</param>
		/// <param name="context">The export context.</param>
		public override void MarkDependencies(QueryProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Base-type dependencies are marked first, so anything the IElement part references is
			// queued before this record's own join and type.
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// A null identifier means either the QueryJoin reference is excluded by
			// ExportReferenceEntity or no join is set. In both cases nothing is marked.
			var queryJoinIdentifier = GetAssociatedQueryJoinIdentifier(entity, context);
			if (queryJoinIdentifier != null)
			{
				// The exporter is looked up by the runtime type of the linked record, not by the
				// declared QueryJoin type, so a derived join is marked by its own exporter.
				context.GetExporterInstance(queryJoinIdentifier.Type).MarkForExport(queryJoinIdentifier, context);
			}
			// This uses the same filter as WriteXmiReferenceAttributes, so a QueryType is only
			// marked when its id would also be written as a reference attribute.
			var queryTypeIdentifier = GetAssociatedQueryTypeIdentifier(entity, context);
			if (queryTypeIdentifier != null)
			{
				context.GetExporterInstance(queryTypeIdentifier.Type).MarkForExport(queryTypeIdentifier, context);
			}
		}

		/// <summary>
		/// Mark entity children for QueryProperty.
		/// </summary>
		/// <param name="entity">The QueryProperty to write.</param>
		/// <param name="entityIdentifier">The entity identifier for the entity to write.</param>
		/// <param name="context">The export context.</param>
		public override void MarkChildren(QueryProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// QueryProperty has no children of its own. Only IElement children are marked.
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

		}

		/// <summary>
		/// Gets the Uuid for the entity.
		/// </summary>
		/// <param name="entity">The entity to get the Uuid from.</param>
		/// <param name="context">The export context.</param>
		/// <returns>String value of the Uuid.</returns>
		public override string GetUuid(QueryProperty entity, ExportContext context)
		{
			// Identity comes entirely from the IElement part, so the Uuid, Ouid and Cuid of a
			// QueryProperty match its IElement ones.
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Gets the Ouid for the entity.
		/// </summary>
		/// <param name="entity">The entity to get the Ouid from.</param>
		/// <param name="context">The export context.</param>
		/// <returns>String value of the Ouid.</returns>
		public override string GetOuid(QueryProperty entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the associated QueryJoin EntityIdentifier instance.
		/// </summary>
		/// <param name="entity">The entity to get the associated EntityIdentifier instance from.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The EntityIdentifier instance of the associated QueryJoin.</returns>
		private EntityIdentifier GetAssociatedQueryJoinIdentifier(QueryProperty entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "QueryJoin", context))
			{
				return null;
			}
			var child = entity.QueryJoin;
			if (child == null)
			{
				return null;
			}
			// child.GetType() can return a proxy subtype when NHibernate loads the join lazily.
			// The identifier carries that runtime type.
			return new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
		}

		/// <summary>
		/// Gets the Cuid for the entity.
		/// </summary>
		/// <param name="entity">The entity to get the Cuid from.</param>
		/// <param name="context">The export context.</param>
		/// <returns>String value of the Cuid.</returns>
		public override string GetCuid(QueryProperty entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the last revision for the entity.
		/// </summary>
		/// <param name="entity">The entity to get the revision from.</param>
		/// <param name="context">The export context.</param>
		/// <returns>Revision QueryPropertyRevisionPointId for the entity.</returns>
		public override long GetLastRevisionId(QueryProperty entity, ExportContext context)
		{
			// This reads through the export's NHibernate session, so it needs that session open
			// while the export runs.
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.QueryPropertyRevisionPointId;
			}
			// -1 stands for "no revision recorded" when GetLastRevision finds nothing. Callers
			// must treat it as absent rather than as a revision id.
			return -1;
		}

		/// <summary>
		/// Gets the associated QueryType EntityIdentifier instance.
		/// </summary>
		/// <param name="entity">The entity to get the associated EntityIdentifier instance from.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The EntityIdentifier instance of the associated QueryType.</returns>
		private EntityIdentifier GetAssociatedQueryTypeIdentifier(QueryProperty entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "QueryType", context))
			{
				return null;
			}
			var child = entity.QueryType;
			if (child == null)
			{
				return null;
			}
			// child.GetType() can return a proxy subtype when NHibernate loads the type lazily.
			// The identifier carries that runtime type.
			return new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
		}

	}
}
