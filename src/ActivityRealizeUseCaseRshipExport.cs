/*
 * Exports ActivityRealizeUseCaseRship entities to XMI by delegating each step to the shared
 * dependency-relationship exporter taken from the export context. The one addition is a
 * RelativeWorkload attribute, appended after the shared value attributes. Marking, file streams
 * and identifiers come entirely from the shared exporter. The last revision id is read here
 * through the context's NHibernate session, with -1 returned when no revision exists.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Apart from the extra attribute, every override forwards its arguments unchanged to the
    /// shared instance in the context.
    /// </summary>
    public class ActivityRealizeUseCaseRshipExport : EntityExportBase<ActivityRealizeUseCaseRship, ExportContext>
    {
        public override void WriteXmiValueAttributes(ActivityRealizeUseCaseRship entity, XmlWriter writer, ExportContext context)
        {
            // The shared attributes are written first, and the XmlWriter start tag must still be
            // open when it returns. If the shared call had written element content, the
            // WriteAttributeString below would throw.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // XmlConvert writes the value in invariant XML form, so the exported text does not
            // depend on the machine's culture settings.
            writer.WriteAttributeString("RelativeWorkload", XmlConvert.ToString(entity.RelativeWorkload));
        }

        public override void WriteXmiReferenceAttributes(ActivityRealizeUseCaseRship entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

        }

        public override void WriteFileStreamReferences(ActivityRealizeUseCaseRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

        }
        public override void WriteFileStreams(ActivityRealizeUseCaseRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

        }
        public override void WriteXmiObjectElements(ActivityRealizeUseCaseRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

        }
        /// <summary>
        /// Dependency and child marking is left entirely to the shared exporter, and the
        /// RelativeWorkload value plays no part in it.
        /// </summary>
        public override void MarkDependencies(ActivityRealizeUseCaseRship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);

        }
        public override void MarkChildren(ActivityRealizeUseCaseRship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);

        }
        /// <summary>
        /// The identifier strings are those of the shared exporter, returned as they are with no
        /// type-specific prefix or change.
        /// </summary>
        public override string GetUuid(ActivityRealizeUseCaseRship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);

        }
        public override string GetOuid(ActivityRealizeUseCaseRship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);

        }
        public override string GetCuid(ActivityRealizeUseCaseRship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);

        }
        /// <summary>
        /// Finds the newest revision through the context's NHibernate session and returns its
        /// revision point id. An entity for which the lookup returns null yields -1.
        /// </summary>
        public override long GetLastRevisionId(ActivityRealizeUseCaseRship entity, ExportContext context)
        {
            var lastRevision = ActivityRealizeUseCaseRshipRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.ActivityRealizeUseCaseRshipRevisionPointId;
            }

            return -1L;
        }
    }
}
