using System;
using System.Dynamic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// This export module is used to export YearlyHolidays 
    ///</summary>
	public class YearlyHolidaysExport : EntityExportBase<YearlyHolidays, ExportContext>
	{
        /// <summary>
        /// Writes all XML attributes of this entity
        ///</summary>
        public override void WriteXmiValueAttributes(YearlyHolidays entity, XmlWriter writer, ExportContext context)
        {
            // Year is always written, while HolidaysAsICal is written only when the context allows
            // that property and the value is non-null. An importer must therefore treat a missing
            // HolidaysAsICal attribute as "not exported", not as empty.
            writer.WriteAttributeString("Year", XmlConvert.ToString(entity.Year));
            if (ExportProperty("HolidaysAsICal", context) && entity.HolidaysAsICal != null)
                writer.WriteAttributeString("HolidaysAsICal", entity.HolidaysAsICal);
        }

        /// <summary>
        /// Write all reference XML attributes of this entity
        ///</summary>
        public override void WriteXmiReferenceAttributes(YearlyHolidays entity, XmlWriter writer, ExportContext context)
        {
        }

	    /// <summary>
        /// Write all XML elements of this entity for file stream references
        ///</summary>
        public override void WriteFileStreamReferences(YearlyHolidays entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) 
        {
        }

	    /// <summary>
        /// Write all XML elements of this entity for file streams
        ///</summary>
        public override void WriteFileStreams(YearlyHolidays entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

	    /// <summary>
        /// Write all XML child elements. This includes collections and single child objects (1-1 relations)
        ///</summary>
        public override void WriteXmiObjectElements(YearlyHolidays entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            
        }
        
	    /// <summary>
        /// Mark all dependencies
        ///</summary>
        public override void MarkDependencies(YearlyHolidays entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            //Export my parent GeographicalRegion
            EntityIdentifier parentEntity = GetParentGeographicalRegionIdentifier(entity, context);
            // HasParent is set only when the lookup finds a region. If the entity has no
            // GeographicalRegion, parentEntity is null and there is no parent to mark.
            if (parentEntity == null)
                return;
            entityIdentifier.HasParent = true;
            // The parent region is marked first and then the holidays are registered as its child
            // "YearlyHolidays". This lets the entity be written nested under its region rather
            // than as a standalone element.
            context.GetExporterInstance(parentEntity.Type).MarkForExport(parentEntity, context);
            AddMarkedChildEntity(parentEntity, "YearlyHolidays", entityIdentifier, context);
        }

	    /// <summary>
        /// Mark all child entities
        ///</summary>
        public override void MarkChildren(YearlyHolidays entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            
        }
        /// <summary>
        /// Returns null when the entity has no GeographicalRegion. The identifier uses the region's
        /// runtime type, so an NHibernate proxy type is passed on as it stands.
        /// </summary>
        private static EntityIdentifier GetParentGeographicalRegionIdentifier(YearlyHolidays entity, ExportContext context)
        {
            GeographicalRegion parentEntity = entity.GeographicalRegion;
            if (parentEntity != null)
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            return null;            
        }
        /// <summary>
        /// Return uuid as it should be stored in xml file.
        /// </summary>
        public override string GetUuid(YearlyHolidays entity, ExportContext context)
        {
            // XmlConvert gives the culture-independent Guid form that the import side reads back
            // with XmlConvert.ToGuid.
            return XmlConvert.ToString(entity.Uuid);
        }
        /// <summary>
        /// Return ouid as it should be stored in xml file.
        /// </summary>
        public override string GetOuid(YearlyHolidays entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        /// <summary>
        /// Return cuid as it should be stored in xml file.
        /// </summary>
        public override string GetCuid(YearlyHolidays entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
        /// <summary>
        /// Get the last revision id for the replication point, or returns -1 if entity has not had changes made to it (and thus has no revision point).
        /// </summary>
        public override long GetLastRevisionId(YearlyHolidays entity, ExportContext context)
        {
            // -1 marks an entity that has never been revised. Any real revision point id is
            // returned unchanged.
            YearlyHolidaysRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            if(entityRevision != null)
                return entityRevision.YearlyHolidaysRevisionPointId;
            return -1;
        }
    }
}
