/*
 * Exports a DocumentTemplateComposition entity to XMI by passing each export step to the exporter
 * held in context.IDependsRelationshipExportInstance, with the same entity, writer, identifier and
 * context. Attributes, file stream references and streams, nested object elements, dependency and
 * child marking, and the Uuid, Ouid and Cuid strings therefore come out exactly as that exporter
 * produces them for this entity. Only GetLastRevisionId does its own work: it looks up the newest
 * revision through the NHibernate session held by the context.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using ExportContext = Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    ///<summary>Used to serialize entity DocumentTemplateComposition.</summary>
    public class DocumentTemplateCompositionExport : EntityExportBase<DocumentTemplateComposition, ExportContext>
    {
        #region Class / Member Variables
        #endregion Class / Member Variables

        #region Construction
        #endregion Construction

        #region Serialization Methods.

        public override void WriteXmiValueAttributes(DocumentTemplateComposition entity, XmlWriter writer, ExportContext context)
        {
            // Only what the shared exporter writes ends up on the element, because no attributes
            // specific to DocumentTemplateComposition are added after this call.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
            //Not needed since it has no parent
        }

        public override void WriteXmiReferenceAttributes(DocumentTemplateComposition entity, XmlWriter writer, ExportContext context)
        {
            // Reference attributes, like the value attributes above, are left entirely to the
            // shared exporter, so any change to their form belongs there.
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            //Not needed since it has no parent
        }

        public override void WriteFileStreamReferences(DocumentTemplateComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
            //Not needed since it has no parent
        }

        public override void WriteFileStreams(DocumentTemplateComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
            //Not needed since it has no parent
        }

        public override void WriteXmiObjectElements(DocumentTemplateComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            //Not needed since it has no parent
        }

        public override void MarkDependencies(DocumentTemplateComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependency marking adds nothing of its own, so the related entities pulled into the
            // export are exactly those the shared exporter marks.
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(DocumentTemplateComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // No child collection of the composition is walked here, so nested entities are marked
            // only as far as the shared exporter marks them.
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
            //Not needed since it has no parent
        }

        /// <summary>
        /// All three identifier strings come straight from the shared exporter, so changing how
        /// this entity is identified in the XMI means changing that exporter.
        /// </summary>
        public override string GetUuid(DocumentTemplateComposition entity, ExportContext context)
        {
            //Return as normal property attribute
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        // child entity stuff...(begin)
        public override string GetOuid(DocumentTemplateComposition entity, ExportContext context)
        {
            //Return as normal property attribute
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(DocumentTemplateComposition entity, ExportContext context)
        {
            //Return as normal property attribute
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns the DocumentTemplateCompositionRevisionPointId of the revision that
        /// GetLastRevision finds for this entity in context.NHibernateSession, or -1 when that
        /// lookup returns null; a composition whose last revision has point id 42 yields 42.
        /// </summary>
        public override long GetLastRevisionId(DocumentTemplateComposition entity, ExportContext context)
        {
            EntityRevisions.DocumentTemplateCompositionRevision documentTemplateCompositionRevision =
            EntityRevisions.DocumentTemplateCompositionRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            return documentTemplateCompositionRevision == null ? -1 : documentTemplateCompositionRevision.
                DocumentTemplateCompositionRevisionPointId;
        }
        // child entity stuff...(end)
        #endregion Serialization Methods.
    }
}
