/*
 * Exports Newsfeed entities to XMI and decides which related entities are exported with them.
 * MarkDependencies marks the owning DatabaseUser and registers the newsfeed as its "Newsfeed"
 * child. MarkChildren marks each non-ignored NewsfeedEntry with its own children and registers it
 * under "NewsfeedEntries". WriteXmiObjectElements later reads those marked children back and hands
 * each to its exporter. Four value attributes are written, with no references or file streams.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
public partial class NewsfeedExport : EntityExportBase<Objectif.Components.EntityComponent.Entities.Newsfeed, ExportContext>
{
                #region Write

		public override void WriteXmiValueAttributes(Objectif.Components.EntityComponent.Entities.Newsfeed entity, XmlWriter writer, ExportContext context)
		{
			writer.WriteAttributeString("SubscribeToNewsfeed", XmlConvert.ToString(entity.SubscribeToNewsfeed));
			// Uses UTC serialization mode, so local DateTime values are converted to UTC and
			// unspecified ones are written as UTC.
			writer.WriteAttributeString("LastRetrievalOfNewsfeed", XmlConvert.ToString(entity.LastRetrievalOfNewsfeed, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("FirstRetrievalOfNewsfeed", XmlConvert.ToString(entity.FirstRetrievalOfNewsfeed, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("ShowLatestUnseenEntryOnStartUp", XmlConvert.ToString(entity.ShowLatestUnseenEntryOnStartUp));
		}

		public override void WriteXmiReferenceAttributes(Objectif.Components.EntityComponent.Entities.Newsfeed entity, XmlWriter writer, ExportContext context)
        {
        }
        public override void WriteFileStreamReferences(Objectif.Components.EntityComponent.Entities.Newsfeed entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

		public override void WriteFileStreams(Objectif.Components.EntityComponent.Entities.Newsfeed entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

		public override void WriteXmiObjectElements(Objectif.Components.EntityComponent.Entities.Newsfeed entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
			// Only entries registered earlier by MarkChildren are written, each through the
			// exporter for its runtime type and under the "NewsfeedEntries" property name.
			foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "NewsfeedEntries", context))
			{
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "NewsfeedEntries", writer, context);
			}
		}
		#endregion

		#region Getting data from domain object

		public override void MarkDependencies(Objectif.Components.EntityComponent.Entities.Newsfeed entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			EntityIdentifier parentDatabaseUserIdentifier = GetParentDatabaseUserIdentifier(entity, context);
			// Flags the newsfeed as a child before the parent user is marked and given this
			// newsfeed under the "Newsfeed" property.
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentDatabaseUserIdentifier.Type).MarkForExport(parentDatabaseUserIdentifier, context);
			AddMarkedChildEntity(parentDatabaseUserIdentifier, "Newsfeed", entityIdentifier, context);
		}

		public override void MarkChildren(Objectif.Components.EntityComponent.Entities.Newsfeed entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			foreach (EntityIdentifier childIdentifier in GetChildNewsfeedEntriesIdentifiers(entity, context))
			{
				// Marks each entry together with its own children, then links it under this
				// newsfeed so the later write step can find it.
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "NewsfeedEntries", childIdentifier, context);
			}
		}

		private IEnumerable<EntityIdentifier> GetChildNewsfeedEntriesIdentifiers(Objectif.Components.EntityComponent.Entities.Newsfeed entity, ExportContext context)
		{
			// Returns nothing when the context says this collection's children are not exported.
			if (!ExportChildEntities(entity, "NewsfeedEntries", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}
			// The predicate accepts every entry, so only IgnoreChildByExport with the key
			// "Newsfeed.NewsfeedEntries" filters entries out.
			Func<Objectif.Components.EntityComponent.Entities.NewsfeedEntry, bool> expression = delegate(Objectif.Components.EntityComponent.Entities.NewsfeedEntry childEntityInstance)
			{
				return true;
			};
			var items = new Collection<EntityIdentifier>();
			foreach (Objectif.Components.EntityComponent.Entities.NewsfeedEntry childEntityInstance in entity.NewsfeedEntries.Where(expression))
			{
				if (context.IgnoreChildByExport("Newsfeed.NewsfeedEntries", childEntityInstance.Id))
				{
					continue;
				}
				// The identifier uses the entry's runtime type, so a subtype is routed to the
				// exporter registered for that type.
				EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				items.Add(entityIdentifier);
			}
			return items;
		}

		#endregion

		#region Getting Values
		public override string GetUuid(Objectif.Components.EntityComponent.Entities.Newsfeed entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        public override string GetOuid(Objectif.Components.EntityComponent.Entities.Newsfeed entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
		private static EntityIdentifier GetParentDatabaseUserIdentifier(Objectif.Components.EntityComponent.Entities.Newsfeed entity, ExportContext context)
		{
			// Returns null when the newsfeed has no DatabaseUser.
			Objectif.Components.EntityComponent.Entities.DatabaseUser item = entity.DatabaseUser;
			if (item != null)
			{
				return new EntityIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context));
			}
			return null;
		}
		public override string GetCuid(Objectif.Components.EntityComponent.Entities.Newsfeed entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
        #endregion
    }
}
