/*
 * Serializes an ActivityResource into XMI on top of the element exporter held by the context. That
 * exporter handles the common element attributes, file streams, nested elements, children and
 * identifiers. The resource adds its working-time and cost figures as value attributes, plus four
 * optional references: project group, project user, resource request and project. Each reference
 * goes through ExportReferenceEntity both in WriteXmiReferenceAttributes and in its matching
 * identifier helper. As a result, a reference is written as an XMI id exactly when
 * MarkDependencies marks its target for export. The revision id is read from the latest revision
 * in the context's NHibernate session.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ActivityResourceExport : EntityExportBase<ActivityResource, ExportContext>
    {
        /// <summary>
        /// The element's common attributes come first, then the resource fields, all written
        /// without conditions. PlannedWorkingTime and RemainingWorkingTime are each preceded by
        /// their own unit attribute, written through the context's enum converter. The totals and
        /// the first-day and last-day times are written as plain numbers.
        /// </summary>
        public override void WriteXmiValueAttributes(ActivityResource entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("PlannedWorkingTimeUnit", context.XmlEnumConvert.ToString(entity.PlannedWorkingTimeUnit));
            // XmlConvert formats numbers in the invariant culture, so the output does not depend
            // on the exporting machine's locale.
            writer.WriteAttributeString("PlannedWorkingTime", XmlConvert.ToString(entity.PlannedWorkingTime));
            writer.WriteAttributeString("TotalPlannedWorkingTime", XmlConvert.ToString(entity.TotalPlannedWorkingTime));
            writer.WriteAttributeString("RemainingWorkingTimeUnit", context.XmlEnumConvert.ToString(entity.RemainingWorkingTimeUnit));
            writer.WriteAttributeString("RemainingWorkingTime", XmlConvert.ToString(entity.RemainingWorkingTime));
            writer.WriteAttributeString("PlannedWorkingTimeOnFirstDay", XmlConvert.ToString(entity.PlannedWorkingTimeOnFirstDay));
            writer.WriteAttributeString("PlannedWorkingTimeOnLastDay", XmlConvert.ToString(entity.PlannedWorkingTimeOnLastDay));
            writer.WriteAttributeString("TotalInternalPersonalPlannedCosts", XmlConvert.ToString(entity.TotalInternalPersonalPlannedCosts));
            writer.WriteAttributeString("TotalExternalPersonalPlannedCosts", XmlConvert.ToString(entity.TotalExternalPersonalPlannedCosts));

        }

        /// <summary>
        /// Each reference is emitted only when the context allows it and the value is non-null. The
        /// id comes from the target type's exporter via GetXmiId.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ActivityResource entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            if (ExportReferenceEntity(entity, "ProjectGroup", context) && entity.ProjectGroup != null)
            {
                writer.WriteAttributeString("ProjectGroup", context.ProjectGroupExportInstance.GetXmiId(entity.ProjectGroup, context));
            }
            if (ExportReferenceEntity(entity, "ProjectUser", context) && entity.ProjectUser != null)
            {
                writer.WriteAttributeString("ProjectUser", context.ProjectUserExportInstance.GetXmiId(entity.ProjectUser, context));
            }
            if (ExportReferenceEntity(entity, "ResourceRequest", context) && entity.ResourceRequest != null)
            {
                writer.WriteAttributeString("ResourceRequest", context.ResourceRequestExportInstance.GetXmiId(entity.ResourceRequest, context));
            }
            if (ExportReferenceEntity(entity, "Project", context) && entity.Project != null)
            {
                writer.WriteAttributeString("Project", context.ProjectExportInstance.GetXmiId(entity.Project, context));
            }
        }

        /// <summary>
        /// File streams and nested elements come entirely from the element exporter; the resource
        /// contributes none of its own.
        /// </summary>
        public override void WriteFileStreamReferences(ActivityResource entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ActivityResource entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ActivityResource entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// After the element's own dependencies are marked, each referenced entity that passes the
        /// export filter and is set gets marked through the exporter for its runtime type. This
        /// method adds no child links, only markings.
        /// </summary>
        public override void MarkDependencies(ActivityResource entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
            EntityIdentifier projectGroupIdentifier = GetAssociatedProjectGroupIdentifier(entity, context);
            // A null identifier means the reference is either filtered out or unset, and both
            // cases skip marking.
            if (projectGroupIdentifier != null)
            {
                context.GetExporterInstance(projectGroupIdentifier.Type).MarkForExport(projectGroupIdentifier, context);
            }
            EntityIdentifier projectUserIdentifier = GetAssociatedProjectUserIdentifier(entity, context);
            if (projectUserIdentifier != null)
            {
                context.GetExporterInstance(projectUserIdentifier.Type).MarkForExport(projectUserIdentifier, context);
            }
            EntityIdentifier resourceRequestIdentifier = GetAssociatedResourceRequestIdentifier(entity, context);
            if (resourceRequestIdentifier != null)
            {
                context.GetExporterInstance(resourceRequestIdentifier.Type).MarkForExport(resourceRequestIdentifier, context);
            }
            EntityIdentifier projectIdentifier = GetAssociatedProjectIdentifier(entity, context);
            if (projectIdentifier != null)
            {
                context.GetExporterInstance(projectIdentifier.Type).MarkForExport(projectIdentifier, context);
            }
        }

        /// <summary>
        /// Resources have no child collections beyond those the element exporter marks.
        /// </summary>
        public override void MarkChildren(ActivityResource entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Identifiers are delegated, so the resource uses the element's Uuid, Ouid and Cuid
        /// formatting.
        /// </summary>
        public override string GetUuid(ActivityResource entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ActivityResource entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ActivityResource entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns null when the context excludes ProjectGroup or the resource has no group.
        /// Otherwise the identifier pairs the runtime type with EntityManager's id, so a subclass
        /// is routed to the exporter for that subclass.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectGroupIdentifier(ActivityResource entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ProjectGroup", context))
            {
                return null;
            }
            ProjectGroup projectGroup = entity.ProjectGroup;
            if (projectGroup == null)
            {
                return null;
            }
            return new EntityIdentifier(projectGroup.GetType(), EntityManager.GetIdentifier(projectGroup, context));
        }

        /// <summary>
        /// Returns the latest revision point id found through the NHibernate session, or -1 when
        /// GetLastRevision returns null.
        /// </summary>
        public override long GetLastRevisionId(ActivityResource entity, ExportContext context)
        {
            ActivityResourceRevision activityResourceRevision = entity.GetLastRevision(context.NHibernateSession);
            if(activityResourceRevision != null)
            {
                return activityResourceRevision.ActivityResourceRevisionPointId;
            }
            else
            {
                return -1;
            }            
        }

        /// <summary>
        /// Follows the same filter-then-null pattern as the project group helper, here for
        /// ProjectUser.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectUserIdentifier(ActivityResource entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ProjectUser", context))
            {
                return null;
            }
            ProjectUser projectUser = entity.ProjectUser;
            if (projectUser == null)
            {
                return null;
            }
            return new EntityIdentifier(projectUser.GetType(), EntityManager.GetIdentifier(projectUser, context));
        }

        /// <summary>
        /// Applies the filter-then-null pattern to ResourceRequest. Its result decides whether
        /// MarkDependencies marks the request.
        /// </summary>
        private EntityIdentifier GetAssociatedResourceRequestIdentifier(ActivityResource entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ResourceRequest", context))
            {
                return null;
            }
            ResourceRequest resourceRequest = entity.ResourceRequest;
            if (resourceRequest == null)
            {
                return null;
            }
            return new EntityIdentifier(resourceRequest.GetType(), EntityManager.GetIdentifier(resourceRequest, context));
        }

        /// <summary>
        /// Applies the filter-then-null pattern to Project. The check matches the one that guards
        /// the Project attribute in WriteXmiReferenceAttributes.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectIdentifier(ActivityResource entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "Project", context))
            {
                return null;
            }
            Project project = entity.Project;
            if (project == null)
            {
                return null;
            }
            return new EntityIdentifier(project.GetType(), EntityManager.GetIdentifier(project, context));
        }
    }
}
