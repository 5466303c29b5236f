/*
 * Exports CustomizedViewTypeContext entities to XMI by routing every step through the shared
 * dependency-relationship exporter in the export context. Two attributes of its own, Hierarchical
 * and IsSource, are written after the shared value attributes. Everything else comes from the
 * shared exporter: reference attributes, file streams, object elements, marking and the three
 * identifiers. The last revision id is fetched here with the context's NHibernate session, and -1
 * stands for no revision.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions;
using NHibernate;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// All overrides take their collaborators from the context argument on each call and pass the
    /// entity to the shared instance unchanged.
    /// </summary>
    public class CustomizedViewTypeContextExport : EntityExportBase<CustomizedViewTypeContext, ExportContext>
    {
        public override void WriteXmiValueAttributes(CustomizedViewTypeContext entity, XmlWriter writer, ExportContext context)
        {
            // The shared exporter must leave the element's start tag open. Both attribute writes
            // below depend on that, because XmlWriter rejects attributes once content has been
            // written.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // XmlConvert gives invariant XML text for each value, so the output reads the same on
            // every culture setting.
            writer.WriteAttributeString("Hierarchical", XmlConvert.ToString(entity.Hierarchical));
            writer.WriteAttributeString("IsSource", XmlConvert.ToString(entity.IsSource));
        }
        public override void WriteXmiReferenceAttributes(CustomizedViewTypeContext entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

        }
        public override void WriteFileStreamReferences(CustomizedViewTypeContext entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

        }
        public override void WriteFileStreams(CustomizedViewTypeContext entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

        }
        public override void WriteXmiObjectElements(CustomizedViewTypeContext entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

        }
        /// <summary>
        /// No marking depends on the Hierarchical or IsSource flags; dependencies and children are
        /// decided by the shared exporter alone.
        /// </summary>
        public override void MarkDependencies(CustomizedViewTypeContext entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);

        }
        public override void MarkChildren(CustomizedViewTypeContext entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);

        }
        /// <summary>
        /// Identifier strings pass through from the shared exporter with no change.
        /// </summary>
        public override string GetUuid(CustomizedViewTypeContext entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);

        }
        public override string GetOuid(CustomizedViewTypeContext entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);

        }
        public override string GetCuid(CustomizedViewTypeContext entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);

        }
        /// <summary>
        /// Reads the newest revision through the context's session and returns its revision point
        /// id. A null result from the lookup, meaning no revision, gives the sentinel -1.
        /// </summary>
        public override long GetLastRevisionId(CustomizedViewTypeContext entity, ExportContext context)
        {
            var lastRevision = CustomizedViewTypeContextRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.CustomizedViewTypeContextRevisionPointId;
            }

            return -1L;
        }

    }
}
