/*
 * Writes a QueryInstanceContextElement into an XMI export and marks the entities that must be
 * exported with it. Its only written value is the Element reference, emitted as that element's XMI
 * id when ExportReferenceEntity allows it. MarkDependencies marks the parent QueryInstance for
 * export and registers this element in the parent's "ContextElements" collection. It then marks
 * the referenced Element, gated by the same reference check. Uuid, Ouid and Cuid are written as
 * XML GUID strings, and GetLastRevisionId gives -1 when there is no revision.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

// START USER CODING
// END USER CODING

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class QueryInstanceContextElementExport : EntityExportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement, ExportContext>
    {
        public override void WriteXmiValueAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiReferenceAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, XmlWriter writer, ExportContext context)
        {
            // The same ExportReferenceEntity check gates GetAssociatedElementIdentifier, so a
            // written Element reference and the marked target stay in step.
            if (ExportReferenceEntity(entity, "Element", context))
            {
                if (entity.Element != null)
                {
                    writer.WriteAttributeString("Element", context.IElementExportInstance.GetXmiId(entity.Element, context));
                }
            }
        }

        public override void WriteFileStreamReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Expects entity.QueryInstance to be set, because the identifier is used below without
            // a null check.
            var parentQueryInstanceIdentifier = GetParentQueryInstanceIdentifier(entity, context);

            // The element is flagged as a child. Its parent is marked through the parent type's
            // own exporter and then linked to this element under "ContextElements".
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentQueryInstanceIdentifier.Type).MarkForExport(parentQueryInstanceIdentifier, context);
            AddMarkedChildEntity(parentQueryInstanceIdentifier, "ContextElements", entityIdentifier, context);

            // START USER CODING
            // END USER CODING

            var associatedElementIdentifier = GetAssociatedElementIdentifier(entity, context);
            // This is null when the Element reference is excluded from export or not set; in that
            // case no extra entity is marked.
            if (associatedElementIdentifier != null)
            {
                context.GetExporterInstance(associatedElementIdentifier.Type).MarkForExport(associatedElementIdentifier, context);
            }
        }

        public override void MarkChildren(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        private static EntityIdentifier GetParentQueryInstanceIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, ExportContext context)
        {
            var parent = entity.QueryInstance;
            if (parent != null)
            {
                // The identifier uses the parent's runtime type, so GetExporterInstance selects
                // the exporter for its actual class.
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        private EntityIdentifier GetAssociatedElementIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "Element", context))
            {
                return null;
            }
            var associatedElement = entity.Element;
            if (associatedElement != null)
            {
                // Uses the referenced element's runtime type, matching how the parent identifier
                // is built.
                return new EntityIdentifier(associatedElement.GetType(), EntityManager.GetIdentifier(associatedElement, context));
            }
            return null;
        }

        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceContextElement entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.QueryInstanceContextElementRevisionPointId;
            }

            // With no revision this returns -1 directly, instead of deferring to a base
            // implementation.
            return -1;
        }
    }
}
