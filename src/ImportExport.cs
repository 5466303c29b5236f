/*
 * Exports an Import entity by passing each export step except the revision lookup to the exporter
 * held in the context as IDependsRelationshipExportInstance. The only addition is the Kind
 * attribute, which is converted to text through the context's XmlEnumConvert. Identifiers, marking
 * and file streams therefore follow that shared exporter unchanged.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ImportExport : EntityExportBase<Import, ExportContext>
    {
        #region Public Methods
        public override void WriteXmiValueAttributes(Import entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Kind is an enum value and is written through XmlEnumConvert rather than the enum's
            // own ToString, so its text form is whatever that converter defines for export.
            writer.WriteAttributeString("Kind", context.XmlEnumConvert.ToString(entity.Kind));
        }

        public override void WriteXmiReferenceAttributes(Import entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(Import entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(Import entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(Import entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(Import entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(Import entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// The ids come from the dependency relationship exporter, so an Import gets the same ids
        /// that exporter gives any entity it handles.
        /// </summary>
        public override string GetUuid(Import entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(Import entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(Import entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns ImportRevisionPointId of the newest revision, read through the context's
        /// NHibernate session, or -1 when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(Import entity, ExportContext context)
        {
            ImportRevision importRevision = entity.GetLastRevision(context.NHibernateSession);

            if (importRevision != null)
            {
                return importRevision.ImportRevisionPointId;
            }

            return -1;
        }
        #endregion Public Methods
    }
}
