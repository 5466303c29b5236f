/*
 * Writes element-rank entities to XMI as a single value attribute, RelativeRank, with no
 * references, file streams or child object elements. Uuid, Ouid and Cuid are returned as
 * XmlConvert strings. While dependencies are marked, the owning Element is marked for export and
 * this rank is registered under it as its "ElementRank" child, so the rank is exported inside its
 * element.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ElementRankExport : EntityExportBase<EntityComponent.Entities.ElementRank, ExportContext>
    {
        public override void WriteXmiValueAttributes(EntityComponent.Entities.ElementRank entity, XmlWriter writer, ExportContext context)
        {
            // XmlConvert gives culture-invariant text, which XmlConvert can parse back when the
            // document is imported.
            writer.WriteAttributeString("RelativeRank", XmlConvert.ToString(entity.RelativeRank));
        }

        public override void WriteXmiReferenceAttributes(EntityComponent.Entities.ElementRank entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreamReferences(EntityComponent.Entities.ElementRank entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(EntityComponent.Entities.ElementRank entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(EntityComponent.Entities.ElementRank entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(EntityComponent.Entities.ElementRank entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The rank must have an Element, because the returned identifier is used directly to
            // look up the parent's exporter.
            EntityIdentifier parentEntityIdentifier = GetParentElementIdentifier(entity, context);

            entityIdentifier.HasParent = true;
            // The parent is marked for export before the rank is registered as its child.
            context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
            AddMarkedChildEntity(parentEntityIdentifier, "ElementRank", entityIdentifier, context);
        }

        public override void MarkChildren(EntityComponent.Entities.ElementRank entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(EntityComponent.Entities.ElementRank entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }


        private static EntityIdentifier GetParentElementIdentifier(EntityComponent.Entities.ElementRank entity, ExportContext context)
        {
            var element = entity.Element;
            if (element != null)
            {
                // The identifier uses the element's runtime type, so the exporter that gets looked
                // up is the one for the concrete element class.
                return new EntityIdentifier(element.GetType(), EntityManager.GetIdentifier(element, context));
            }
            return null;
        }

        public override string GetOuid(EntityComponent.Entities.ElementRank entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(EntityComponent.Entities.ElementRank entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(EntityComponent.Entities.ElementRank entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ElementRankRevisionPointId;
            }
            // Returns -1 when the rank has no revision yet.
            return -1;
        }
    }
}
