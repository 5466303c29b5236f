/*
 * Exports ElementPosition entities, which carry a single Position value and belong to an owning
 * element. Only the Position attribute is written; references, file streams and nested elements
 * are left empty. Marking a position for export also marks its owning element and records the
 * position as that element's child under the "ElementPosition" role, so the position is emitted
 * beneath its parent rather than as a free-standing object. The Uuid, Ouid and Cuid are formatted
 * straight from the entity's own fields.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ElementPositionExport : EntityExportBase<ElementPosition, ExportContext>
    {
        public override void WriteXmiValueAttributes(ElementPosition entity, XmlWriter writer, ExportContext context)
        {
            // XmlConvert produces a culture-independent string, so the Position value reads the
            // same whatever the machine locale.
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
        }

        public override void WriteXmiReferenceAttributes(ElementPosition entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreamReferences(ElementPosition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(ElementPosition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ElementPosition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(ElementPosition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier parentEntityIdentifier = GetParentElementIdentifier(entity, context);

            // This is set before the parent is marked and the child recorded, so the identifier
            // already reports a parent when those calls receive it.
            entityIdentifier.HasParent = true;

            // The parent's exporter is picked by the parent's runtime type, because Element is
            // only typed as IElement.
            context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
            AddMarkedChildEntity(parentEntityIdentifier, "ElementPosition", entityIdentifier, context);
        }

        public override void MarkChildren(ElementPosition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(ElementPosition entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ElementPosition entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Builds the identifier from the owning element's concrete type and the id that
        /// EntityManager gives it. Returns null when the position has no Element.
        /// </summary>
        private static EntityIdentifier GetParentElementIdentifier(ElementPosition entity, ExportContext context)
        {
            IElement parentElement = entity.Element;
            if (parentElement != null)
            {
                Type parentElementType = parentElement.GetType();
                return new EntityIdentifier(parentElementType, EntityManager.GetIdentifier(parentElement, context));
            }

            return null;
        }

        public override string GetCuid(ElementPosition entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns the newest revision's point id from the NHibernate session, or -1 when there is
        /// none.
        /// </summary>
        public override long GetLastRevisionId(ElementPosition entity, ExportContext context)
        {
            ElementPositionRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ElementPositionRevisionPointId;
            }

            return -1;
        }
    }
}
