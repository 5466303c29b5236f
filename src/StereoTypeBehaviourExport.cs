/*
 * Exports StereoTypeBehaviour entities to XML, writing no value attributes and a single reference
 * attribute, StereoType, that holds the associated stereotype's XMI id. MarkDependencies pulls the
 * owning state machine and the stereotype into the export. It also registers the behaviour under
 * the parent's "StereoTypeBehaviours" collection, so the behaviour is written as that parent's
 * child. Uuid, Ouid and Cuid are written with XmlConvert, and the last revision id comes from the
 * entity's revision history.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System.Xml;

    public class StereoTypeBehaviourExport : EntityExportBase<StereoTypeBehaviour, ExportContext>
    {
        public override void WriteXmiValueAttributes(StereoTypeBehaviour entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiReferenceAttributes(StereoTypeBehaviour entity, XmlWriter writer, ExportContext context)
        {
            // The id comes from the stereotype exporter, for the same stereotype that
            // MarkDependencies marks for export.
            writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
        }

        public override void WriteFileStreamReferences(StereoTypeBehaviour entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(StereoTypeBehaviour entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(StereoTypeBehaviour entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(StereoTypeBehaviour entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // mandatory object
            var parentStateMachineIdentifier = GetParentStateMachineIdentifier(entity, context);
            // Flagging the identifier as having a parent and attaching it to the parent's
            // collection below places this behaviour inside the state machine rather than at top
            // level.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentStateMachineIdentifier.Type).MarkForExport(parentStateMachineIdentifier, context);
            this.AddMarkedChildEntity(parentStateMachineIdentifier, "StereoTypeBehaviours", entityIdentifier, context);
            // mandatory object
            var stereotypeEntityIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            // The exporter is chosen by the stereotype's runtime type, so a derived stereotype is
            // marked by its own exporter.
            var stereotypeExporter = context.GetExporterInstance(stereotypeEntityIdentifier.Type);
            stereotypeExporter.MarkForExport(stereotypeEntityIdentifier, context);
        }

        public override void MarkChildren(StereoTypeBehaviour entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(StereoTypeBehaviour entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Builds the identifier from the state machine's runtime type and its EntityManager id,
        /// returning null when the behaviour has no state machine.
        /// </summary>
        private static EntityIdentifier GetParentStateMachineIdentifier(StereoTypeBehaviour entity, ExportContext context)
        {
            // mandatory object
            var parentStateMachine = entity.StateMachine;
            if (parentStateMachine != null)
            {
                return new EntityIdentifier(parentStateMachine.GetType(), EntityManager.GetIdentifier(parentStateMachine, context));
            }
            return null;
        }

        public override string GetOuid(StereoTypeBehaviour entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        private EntityIdentifier GetAssociatedStereoTypeIdentifier(StereoTypeBehaviour entity, ExportContext context)
        {
            // mandatory object
            var associatedStereoType = entity.StereoType;
            if (associatedStereoType == null)
            {
                return null;
            }
            else
            {
                return new EntityIdentifier(associatedStereoType.GetType(), EntityManager.GetIdentifier(associatedStereoType, context));
            }
        }

        public override string GetCuid(StereoTypeBehaviour entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(StereoTypeBehaviour entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.StereoTypeBehaviourRevisionPointId;
            }

            // With no revision recorded, -1 is returned directly rather than deferring to a base
            // implementation.
            return -1;
        }
    }
}
