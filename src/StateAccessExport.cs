/*
 * Exports StateAccess entities to XMI. StateAccessKind is written as an enum string, and the
 * ProjectGroup and ProjectUser references are written as those entities' XMI ids, each gated by
 * ExportReferenceEntity and a null check. MarkDependencies marks the owning state for export and
 * registers this access as its "StateAccess" child. It also marks the group and user through
 * helpers that apply the same gate, so an entity is marked exactly when its reference is written.
 * File streams, object elements and children write nothing.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Util;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class StateAccessExport : EntityExportBase<StateAccess, ExportContext>
    {
        public override void WriteXmiValueAttributes(StateAccess entity, XmlWriter writer, ExportContext context)
        {
            // The enum is converted through the context's XmlEnumConvert rather than ToString.
            writer.WriteAttributeString("StateAccessKind", context.XmlEnumConvert.ToString(entity.StateAccessKind));
        }

        public override void WriteXmiReferenceAttributes(StateAccess entity, XmlWriter writer, ExportContext context)
        {
            // Both conditions must hold: export of the reference must be enabled and the reference
            // must be set. Otherwise no attribute is written.
            if (ExportReferenceEntity(entity, "ProjectGroup", context) && entity.ProjectGroup != null)
            {
                writer.WriteAttributeString("ProjectGroup", context.ProjectGroupExportInstance.GetXmiId(entity.ProjectGroup, context));
            }
            if (ExportReferenceEntity(entity, "ProjectUser", context) && entity.ProjectUser != null)
            {
                writer.WriteAttributeString("ProjectUser", context.ProjectUserExportInstance.GetXmiId(entity.ProjectUser, context));
            }
        }

        public override void WriteFileStreamReferences(StateAccess entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(StateAccess entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(StateAccess entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// HasParent is set on the identifier before the parent state is marked. The access is then
        /// recorded under the parent's "StateAccess" property. The group and user are marked only
        /// when their helpers return identifiers.
        /// </summary>
        public override void MarkDependencies(StateAccess entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier parentStateIdentifier = GetParentStateIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentStateIdentifier.Type).MarkForExport(parentStateIdentifier, context);
            AddMarkedChildEntity(parentStateIdentifier, "StateAccess", entityIdentifier, context);

            EntityIdentifier projectGroupIdentifier = GetAssociatedProjectGroupIdentifier(entity, context);
            if (projectGroupIdentifier != null)
            {
                context.GetExporterInstance(projectGroupIdentifier.Type).MarkForExport(projectGroupIdentifier, context);
            }
            EntityIdentifier projectUserIdentifier = GetAssociatedProjectUserIdentifier(entity, context);
            if (projectUserIdentifier != null)
            {
                context.GetExporterInstance(projectUserIdentifier.Type).MarkForExport(projectUserIdentifier, context);
            }
        }

        public override void MarkChildren(StateAccess entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(StateAccess entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// State is typed as IState, so the identifier uses the runtime type. This lets
        /// GetExporterInstance pick the exporter for the concrete state class. Returns null when
        /// the access has no state.
        /// </summary>
        private static EntityIdentifier GetParentStateIdentifier(StateAccess entity, ExportContext context)
        {
            IState parent = entity.State;
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        public override string GetOuid(StateAccess entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null both when export of the ProjectGroup reference is disabled and when no
        /// group is set. These are the same conditions WriteXmiReferenceAttributes checks.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectGroupIdentifier(StateAccess entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ProjectGroup", context))
            {
                return null;
            }

            ProjectGroup associatedProjectGroup = entity.ProjectGroup;
            if (associatedProjectGroup != null)
            {
                return new EntityIdentifier(associatedProjectGroup.GetType(), EntityManager.GetIdentifier(associatedProjectGroup, context));
            }
            return null;
        }

        public override string GetCuid(StateAccess entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Applies the same gate and null check as the group helper, here for ProjectUser.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectUserIdentifier(StateAccess entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ProjectUser", context))
            {
                return null;
            }

            ProjectUser associatedProjectUser = entity.ProjectUser;
            if (associatedProjectUser != null)
            {
                return new EntityIdentifier(associatedProjectUser.GetType(), EntityManager.GetIdentifier(associatedProjectUser, context));
            }
            return null;
        }
    }
}
