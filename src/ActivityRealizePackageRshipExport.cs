/*
 * Exports ActivityRealizePackageRship entities to XMI by handing every write, marking and
 * identifier step to the shared dependency-relationship exporter held in the export context. The
 * type adds nothing of its own to the XML. The only step worked out here is the last revision id,
 * which is read through the NHibernate session that the same context carries. Both collaborators
 * come from the context argument on each call.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Each override passes the entity, writer, identifier and context through unchanged. Output
    /// for this type therefore matches what the shared exporter emits for the other relationship
    /// types routed through it.
    /// </summary>
    public class ActivityRealizePackageRshipExport : EntityExportBase<ActivityRealizePackageRship, ExportContext>
    {
        public override void WriteXmiValueAttributes(ActivityRealizePackageRship entity, XmlWriter writer, ExportContext context)
        {
            // No attributes are written after the shared call, so the value attributes are exactly
            // the shared set.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);


        }
        public override void WriteXmiReferenceAttributes(ActivityRealizePackageRship entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

        }
        public override void WriteFileStreamReferences(ActivityRealizePackageRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

        }
        public override void WriteFileStreams(ActivityRealizePackageRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

        }
        public override void WriteXmiObjectElements(ActivityRealizePackageRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

        }
        /// <summary>
        /// Any entities marked as dependencies or children are marked by the shared exporter, and
        /// this type marks none of its own.
        /// </summary>
        public override void MarkDependencies(ActivityRealizePackageRship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);

        }
        public override void MarkChildren(ActivityRealizePackageRship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);

        }
        /// <summary>
        /// The three identifier getters return the shared exporter's strings as they are, so this
        /// type's ids are formed the same way as theirs.
        /// </summary>
        public override string GetUuid(ActivityRealizePackageRship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);

        }
        public override string GetOuid(ActivityRealizePackageRship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);

        }
        public override string GetCuid(ActivityRealizePackageRship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);

        }
        /// <summary>
        /// Looks up the newest revision through the context's session and returns its revision
        /// point id. If the lookup finds nothing, the result is the sentinel -1 instead of an
        /// exception or a null.
        /// </summary>
        public override long GetLastRevisionId(ActivityRealizePackageRship entity, ExportContext context)
        {
            var lastRevision = ActivityRealizePackageRshipRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.ActivityRealizePackageRshipRevisionPointId;
            }

            return -1L;
        }
    }
}
