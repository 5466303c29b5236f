/*
 * Exports an assigned resource pool to XMI. It writes no value attributes, file streams or nested
 * elements; its only attribute is a reference to its resource pool, given as the XMI id from the
 * resource pool exporter. While dependencies are marked, it marks any owning project or value
 * stream for export and records itself in that parent's "AssignedResourcePools" list, which the
 * parent's exporter (see ValueStreamExport) reads back when writing nested elements; its resource
 * pool is marked as well. Its identifiers come straight from the entity's Uuid, Ouid and Cuid
 * fields.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;

    using EntityComponent.Entities;
    using EntityComponent.EntityRevisions;
    using ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Export implementation of AssignedResourcePool.
    /// </summary>
    public class AssignedResourcePoolExport : EntityExportBase<AssignedResourcePool, ExportContext>
    {
        /// <inheritdoc />
        public override void WriteXmiValueAttributes(AssignedResourcePool entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc />
        public override void WriteXmiReferenceAttributes(AssignedResourcePool entity, XmlWriter writer, ExportContext context)
        {
            // ResourcePool
            writer.WriteAttributeString("ResourcePool", context.ResourcePoolExportInstance.GetXmiId(entity.ResourcePool, context));
        }

        /// <inheritdoc />
        public override void WriteFileStreamReferences(AssignedResourcePool entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc />
        public override void WriteFileStreams(AssignedResourcePool entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc />
        public override void WriteXmiObjectElements(AssignedResourcePool entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc />
        public override void MarkDependencies(AssignedResourcePool entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // AssignedProject (parent)
            EntityIdentifier parentAssignedProjectIdentifier = GetParentAssignedProjectIdentifier(entity, context);
            // A null identifier means the pool has no owning project, so this branch is skipped
            // and no parent link is recorded for it.
            if (parentAssignedProjectIdentifier != null)
            {
                // HasParent is set before the parent is marked, so the entity is already flagged
                // as owned when marking goes on.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentAssignedProjectIdentifier.Type).MarkForExport(parentAssignedProjectIdentifier, context);
                // The key "AssignedResourcePools" must match the key the parent's exporter uses
                // when it writes its nested children, or the pool would be marked but never
                // written under that parent.
                this.AddMarkedChildEntity(parentAssignedProjectIdentifier, "AssignedResourcePools", entityIdentifier, context);
            }

            // AssignedValueStream (parent)
            EntityIdentifier parentAssignedValueStreamIdentifier = GetParentAssignedValueStreamIdentifier(entity, context);
            // The two parent checks are independent: a pool with both a project and a value stream
            // is recorded as a child of both.
            if (parentAssignedValueStreamIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentAssignedValueStreamIdentifier.Type).MarkForExport(parentAssignedValueStreamIdentifier, context);
                this.AddMarkedChildEntity(parentAssignedValueStreamIdentifier, "AssignedResourcePools", entityIdentifier, context);
            }

            // ResourcePool
            EntityIdentifier associatedResourcePoolIdentifier = this.GetAssociatedResourcePoolIdentifier(entity, context);
            // The resource pool is a plain reference rather than a parent, so it is marked for
            // export without setting HasParent or recording a child link.
            context.GetExporterInstance(associatedResourcePoolIdentifier.Type).MarkForExport(associatedResourcePoolIdentifier, context);
        }

        /// <inheritdoc />
        public override void MarkChildren(AssignedResourcePool entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <inheritdoc />
        public override string GetUuid(AssignedResourcePool entity, ExportContext context)
        {
            // XmlConvert gives the culture-independent XML text form of the value.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns null when the pool has no assigned project; otherwise it builds an identifier
        /// from the project's runtime type and the id that EntityManager gives it in this context.
        /// </summary>
        private static EntityIdentifier GetParentAssignedProjectIdentifier(AssignedResourcePool entity, ExportContext context)
        {
            Project assignedProject = entity.AssignedProject;
            return assignedProject == null
                        ? null
                        : new EntityIdentifier(assignedProject.GetType(), EntityManager.GetIdentifier(assignedProject, context));
        }

        /// <inheritdoc />
        public override string GetOuid(AssignedResourcePool entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Same pattern as the project lookup: null for no value stream, else runtime type plus
        /// context id.
        /// </summary>
        private static EntityIdentifier GetParentAssignedValueStreamIdentifier(AssignedResourcePool entity, ExportContext context)
        {
            ValueStream assignedValueStream = entity.AssignedValueStream;
            return assignedValueStream == null
                        ? null
                        : new EntityIdentifier(assignedValueStream.GetType(), EntityManager.GetIdentifier(assignedValueStream, context));
        }

        /// <inheritdoc />
        public override string GetCuid(AssignedResourcePool entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Unlike the parent lookups, this is not static and is not gated by any export setting; it
        /// returns null only when no resource pool is set.
        /// </summary>
        private EntityIdentifier GetAssociatedResourcePoolIdentifier(AssignedResourcePool entity, ExportContext context)
        {
            ResourcePool associatedResourcePoolInstance = entity.ResourcePool;
            return associatedResourcePoolInstance != null
                ? new EntityIdentifier(associatedResourcePoolInstance.GetType(), EntityManager.GetIdentifier(associatedResourcePoolInstance, context))
                : null;
        }

        /// <inheritdoc />
        public override long GetLastRevisionId(AssignedResourcePool entity, ExportContext context)
        {
            // The last revision is loaded through the NHibernate session held by the export
            // context.
            AssignedResourcePoolRevision lastAssignedResourcePoolRevision = entity.GetLastRevision(context.NHibernateSession);

            if (lastAssignedResourcePoolRevision != null)
            {
                return lastAssignedResourcePoolRevision.AssignedResourcePoolRevisionPointId;
            }

            // -1 is returned when the entity has no revision at all.
            return -1L;
        }
    }
}
