/*
 * Exports ModelActivityFlow entities by reusing the dependency-relationship exporter in
 * context.IDependsRelationshipExportInstance for everything shared with other dependency links:
 * identity, references, file streams and dependency marking. The only additions are the Kind
 * attribute and an optional Guard attribute, both written after the base attributes. The revision
 * lookup is done locally because it needs the flow-specific revision type.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ModelActivityFlowExport : EntityExportBase<ModelActivityFlow, ExportContext>
    {
        public override void WriteXmiValueAttributes(ModelActivityFlow entity, XmlWriter writer, ExportContext context)
        {
            // The base relationship attributes are written first. Kind is then always written
            // through the context's enum converter.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);

            writer.WriteAttributeString("Kind", context.XmlEnumConvert.ToString(entity.Kind));

            // Guard is written only when ExportProperty allows it and the flow has one. A null
            // guard omits the attribute rather than writing an empty string, so an absent guard
            // and an empty guard stay distinguishable.
            if (ExportProperty("Guard", context) && (entity.Guard != null))
            {
                writer.WriteAttributeString("Guard", entity.Guard);
            }
        }

        public override void WriteXmiReferenceAttributes(ModelActivityFlow entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(ModelActivityFlow entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ModelActivityFlow entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ModelActivityFlow entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// No flow-specific references are marked here, so a flow brings in only what the base
        /// relationship exporter marks.
        /// </summary>
        public override void MarkDependencies(ModelActivityFlow entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Children are also left entirely to the relationship exporter.
        /// </summary>
        public override void MarkChildren(ModelActivityFlow entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ModelActivityFlow entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ModelActivityFlow entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ModelActivityFlow entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns the newest revision's point id, read through the NHibernate session, or -1 as
        /// the no-revision value.
        /// </summary>
        public override long GetLastRevisionId(ModelActivityFlow entity, ExportContext context)
        {
            ModelActivityFlowRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ModelActivityFlowRevisionPointId;
            }

            return -1;
        }
    }
}
