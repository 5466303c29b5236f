/*
 * Exports a code-to-element reference as an XMI entry whose only written data is an Element
 * attribute. That attribute holds the XMI id that the element exporter assigns to the referenced
 * element. Marking decides what gets exported: MarkDependencies marks the owning code item for
 * export and records this reference under the code's "FromCodeReferences" child list. It also
 * marks the referenced element, so the written id has an exported target. The identity strings
 * come from the entity's own Uuid, Ouid and Cuid values, and the revision id comes from its latest
 * revision.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class FromCodeReferenceExport : EntityExportBase<FromCodeReference, ExportContext>
    {
        public override void WriteXmiValueAttributes(FromCodeReference entity, XmlWriter writer, ExportContext context)
        {
        }
        public override void WriteXmiReferenceAttributes(FromCodeReference entity, XmlWriter writer, ExportContext context)
        {
            // The value is produced by the element exporter held on the context, so it matches the
            // id that exporter writes for the element itself.
            writer.WriteAttributeString("Element", context.IElementExportInstance.GetXmiId(entity.Element, context));
        }
        public override void WriteFileStreamReferences(FromCodeReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        public override void WriteFileStreams(FromCodeReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        public override void WriteXmiObjectElements(FromCodeReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        public override void MarkDependencies(FromCodeReference entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier parentCodeIdentifier = GetParentCodeIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            // The parent identifier carries the code's runtime type, so this resolves the exporter
            // for the concrete code class rather than for ICode in general.
            context.GetExporterInstance(parentCodeIdentifier.Type).MarkForExport(parentCodeIdentifier, context);
            // This list name must match the "FromCodeReferences" name that ICodeExport reads in
            // WriteXmiObjectElements, or the reference is marked but never written under its code.
            AddMarkedChildEntity(parentCodeIdentifier, "FromCodeReferences", entityIdentifier, context);
            // Null when the reference has no element; no element is marked then.
            EntityIdentifier associatedElementIdentifier = GetAssociatedElementIdentifier(entity, context);
            if (associatedElementIdentifier != null)
            {
                // The element is marked so that the id written in the Element attribute points at
                // an entity that is also part of this export.
                context.GetExporterInstance(associatedElementIdentifier.Type).MarkForExport(associatedElementIdentifier, context);
            }
        }
        public override void MarkChildren(FromCodeReference entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }
        public override string GetUuid(FromCodeReference entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        public override string GetOuid(FromCodeReference entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        private static EntityIdentifier GetParentCodeIdentifier(FromCodeReference entity, ExportContext context)
        {
            ICode parentCode = entity.Code;
            if (parentCode != null)
            {
                // GetType gives the concrete class, which is what GetExporterInstance uses to pick
                // an exporter.
                return new EntityIdentifier(parentCode.GetType(), EntityManager.GetIdentifier(parentCode, context));
            }
            return null;
        }
        public override string GetCuid(FromCodeReference entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
        public override long GetLastRevisionId(FromCodeReference entity, ExportContext context)
        {
            // Returns the revision point id of the latest revision found through the context's
            // NHibernate session, and -1 when there is no revision.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.FromCodeReferenceRevisionPointId;
            }
            return -1;
        }

        private EntityIdentifier GetAssociatedElementIdentifier(FromCodeReference entity, ExportContext context)
        {
            var element = entity.Element;
            if (element == null)
            {
                return null;
            }
            return new EntityIdentifier(element.GetType(), EntityManager.GetIdentifier(element, context));
        }
    }
}
