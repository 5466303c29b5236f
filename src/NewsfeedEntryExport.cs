/*
 * Exports a newsfeed entry as XML attributes and ties it to its parent newsfeed for export. The
 * value writer emits seven scalar fields as strings; the timestamp is written in UTC form and the
 * flag as a lowercase boolean. Reference, file-stream, child and object-element writers are empty,
 * so entries carry no data beyond their attributes. Dependency marking finds the parent newsfeed,
 * marks it through the exporter for its runtime type, and records the entry under the parent's
 * "NewsfeedEntries" collection. The three unique identifiers are each rendered with
 * XmlConvert.ToString.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using log4net;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// <para>Export class for NewsfeedEntries</para>
	/// </summary>
	public class NewsfeedEntryExport: EntityExportBase<NewsfeedEntry, ExportContext>
	{
        public override void WriteXmiValueAttributes(NewsfeedEntry entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("NewsfeedPostId", entity.NewsfeedPostId);
			writer.WriteAttributeString("Title", entity.Title);
			// XmlConvert with Utc mode converts the value to UTC before formatting, so a Local
			// time is shifted and the text ends in Z.
			writer.WriteAttributeString("PublicationDate", XmlConvert.ToString(entity.PublicationDate, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("URL", entity.URL);
			// XmlConvert writes booleans as lowercase "true" or "false", the form
			// XmlConvert.ToBoolean reads back.
			writer.WriteAttributeString("Seen", XmlConvert.ToString(entity.Seen));
			writer.WriteAttributeString("Categories", entity.Categories);
			writer.WriteAttributeString("Excerpt", entity.Excerpt);
        }

        public override void WriteXmiReferenceAttributes(NewsfeedEntry entity, XmlWriter writer, ExportContext context)
        {
        }

		public override void WriteFileStreamReferences(NewsfeedEntry entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(NewsfeedEntry entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(NewsfeedEntry entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

        public override void MarkDependencies(NewsfeedEntry entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // GetParentNewsfeedIdentifier returns null for an entry without a newsfeed. Such an
            // entry has no parent to mark.
            EntityIdentifier parentEntity = GetParentNewsfeedIdentifier(entity, context);
            if (parentEntity == null)
            {
                return;
            }
			// The flag is set before the parent is marked, so the entry is already flagged as
			// having a parent when the parent's exporter runs.
			entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentEntity.Type).MarkForExport(parentEntity, context);
			// The collection name "NewsfeedEntries" must match the child collection name that
			// NewsfeedImport merges, reads and removes.
			AddMarkedChildEntity(parentEntity, "NewsfeedEntries", entityIdentifier, context);
		}

		public override void MarkChildren(NewsfeedEntry entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

        public override string GetUuid(NewsfeedEntry entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

		private static EntityIdentifier GetParentNewsfeedIdentifier(NewsfeedEntry entity, ExportContext context)
		{
			Newsfeed parentNewsfeedInstance = entity.Newsfeed;
			if(parentNewsfeedInstance != null)
			{
                // The identifier carries the newsfeed's runtime type, and MarkDependencies uses
                // that type to pick the parent's exporter.
                return new EntityIdentifier(parentNewsfeedInstance.GetType(), EntityManager.GetIdentifier(parentNewsfeedInstance, context));
			}
            return null;
		}

        public override string GetOuid(NewsfeedEntry entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

		public override string GetCuid(NewsfeedEntry entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
	}
}
