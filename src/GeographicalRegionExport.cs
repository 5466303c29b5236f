/*
 * Exports GeographicalRegion entities together with their YearlyHolidays children in two passes.
 * MarkChildren collects the child identifiers, skipping all of them when child export is off and
 * any child the context ignores by id. It marks each collected child along with that child's own
 * children and records it under the "YearlyHolidays" key. WriteXmiObjectElements later reads that
 * recorded list and hands each child to its own exporter, which writes it nested under the region.
 * The region's value attributes are Name, Culture and an optional DefaultWebserviceAccessUrl.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    #region Using Directives
    
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;
    using NHibernate;
    using NHibernate.Linq;
    using log4net;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


    #endregion

    /// <summary>
    /// Provides methods for writing xmi entities of type <see cref="GeographicalRegion"/>. 
    /// </summary>
    public class GeographicalRegionExport : EntityExportBase<GeographicalRegion, ExportContext>
    {
        public override void WriteXmiValueAttributes(GeographicalRegion entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("Culture", entity.Culture);
            // Name and Culture are written unconditionally. The URL is written only when the
            // context enables this property and the entity has a value; otherwise the attribute is
            // left out.
            if (ExportProperty("DefaultWebserviceAccessUrl", context))
            {
                if (entity.DefaultWebserviceAccessUrl != null)
                {
                    writer.WriteAttributeString("DefaultWebserviceAccessUrl", entity.DefaultWebserviceAccessUrl);
                }
            }
        }

        public override void WriteXmiReferenceAttributes(GeographicalRegion entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreamReferences(GeographicalRegion entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(GeographicalRegion entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(GeographicalRegion entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

            // Only children recorded during MarkChildren are written, not entity.YearlyHolidays
            // directly. A holiday skipped while marking therefore never appears in the output.
            foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "YearlyHolidays", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "YearlyHolidays", writer, context);
            }
            
        }

        public override void MarkDependencies(GeographicalRegion entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Returns an empty sequence when ExportChildEntities rejects the "YearlyHolidays"
        /// collection for this entity.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildYearlyHolidaysIdentifiers(GeographicalRegion entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "YearlyHolidays", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            // The predicate accepts every child, so the only per-child filter is
            // IgnoreChildByExport keyed by "GeographicalRegion.YearlyHolidays" and the child's Id.
            Func<YearlyHolidays, bool> selectionPredicate = delegate (YearlyHolidays childEntityInstance)
            {
                return true;
            };
            // Identifiers are gathered eagerly into a collection, so the entity's child collection
            // is enumerated once, at the moment this method is called.
            var result = new Collection<EntityIdentifier>();
            foreach (var childEntity in entity.YearlyHolidays.Where(selectionPredicate))
            {
                if (!context.IgnoreChildByExport("GeographicalRegion.YearlyHolidays", childEntity.Id))
                {
                    var childIdentifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
                    result.Add(childIdentifier);
                }
            }
            return result;
        }

        public override void MarkChildren(GeographicalRegion entity, EntityIdentifier entityIdentifier, ExportContext context)
        {

            foreach (var childIdentifier in GetChildYearlyHolidaysIdentifiers(entity, context))
            {
                // MarkForExportWithChildren also pulls in each holiday's own children.
                // AddMarkedChildEntity then stores the link that WriteXmiObjectElements reads
                // back.
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "YearlyHolidays", childIdentifier, context);
            }
        }

        public override string GetUuid(GeographicalRegion entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(GeographicalRegion entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(GeographicalRegion entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(GeographicalRegion entity, ExportContext context)
        {
            var lastRev = entity.GetLastRevision(context.NHibernateSession);
            if (lastRev != null)
            {
                return lastRev.GeographicalRegionRevisionPointId;
            }
            // -1 stands for "no revision recorded" for this region.
            return -1;
        }
    }
}
