/*
 * Serializes a resource pool into XMI through an XmlWriter, handing most steps to the shared
 * element exporter from the context and then adding the pool's own data. Export runs in two
 * phases. MarkChildren picks the pool's hourly rates, marks each one for export together with its
 * own children, and records it under the "HourlyRates" role. WriteXmiObjectElements later reads
 * those recorded identifiers back and has each child's exporter write it under the same role, so
 * the role string must match in both places. The revision id comes from the context's NHibernate
 * session, not from the element exporter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ResourcePoolExport : EntityExportBase<ResourcePool, ExportContext>
	{
		public override void WriteXmiValueAttributes(ResourcePool entity, XmlWriter writer, ExportContext context)
		{
			// The shared element attributes are written first, then the two pool-specific ones.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Both attributes are written without any ExportProperty check; XmlConvert turns the
			// values into culture-invariant XML text.
			writer.WriteAttributeString("OrgUnitRecursive", XmlConvert.ToString(entity.OrgUnitRecursive));
			writer.WriteAttributeString("ResourcePoolType", XmlConvert.ToString(entity.ResourcePoolType));
		}

		public override void WriteXmiReferenceAttributes(ResourcePool entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(ResourcePool entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(ResourcePool entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(ResourcePool entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

			// write child objects
			foreach (EntityIdentifier childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "HourlyRates", context))
			{
				// The exporter is chosen by the child's runtime type, taken from its identifier.
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "HourlyRates", writer, context);
			}
		}

		public override void MarkDependencies(ResourcePool entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

		}

		public override void MarkChildren(ResourcePool entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

			// mark child objects for export
			foreach (var childIdentifier in GetChildHourlyRatesIdentifiers(entity, context))
			{
				// Marking with children pulls in the whole subtree below each hourly rate, not
				// just the rate itself.
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				// This recorded link is what GetMarkedChildrenIdentifiers returns when the pool is
				// written.
				this.AddMarkedChildEntity(entityIdentifier, "HourlyRates", childIdentifier, context);
			}
		}

		public override string GetUuid(ResourcePool entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(ResourcePool entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ResourcePool entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(ResourcePool entity, ExportContext context)
		{
			ResourcePoolRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.ResourcePoolRevisionPointId;
			}

			// -1 stands for "no revision"; a pool for which GetLastRevision returns null reports
			// -1 instead of a revision point id.
			return -1;
		}

		private IEnumerable<EntityIdentifier> GetChildHourlyRatesIdentifiers(ResourcePool entity, ExportContext context)
		{
			// When the context excludes the HourlyRates collection for this pool, nothing is
			// marked, so nothing is written either.
			if (!ExportChildEntities(entity, "HourlyRates", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			// The filter accepts every rate, so IgnoreChildByExport below is the only thing that
			// drops one.
			Func<HourlyRate, bool> query = childEntityInstance => true;

			// The identifiers are collected eagerly, so the set is fixed when marking runs.
			Collection<EntityIdentifier> retval = new Collection<EntityIdentifier>();
			foreach (HourlyRate childEntityInstance in entity.HourlyRates.Where(query))
			{
				// Exclusions are looked up by the key "ResourcePool.HourlyRates" together with the
				// child's Id, so they apply to this collection only.
				if (context.IgnoreChildByExport("ResourcePool.HourlyRates", childEntityInstance.Id))
				{
					continue;
				}
				// The identifier pairs the rate's runtime type with the id EntityManager gives it
				// within this export.
				EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				retval.Add(childIdentifier);
			}

			return retval;
		}

	}
}
