/*
 * Exports a ProjectGroupFunctionalScopeAssignment, which ties a project group to a functional
 * scope, as an XMI element. Its only attribute references the scope by that scope's XMI id. The
 * element has no nested content of its own. Instead, MarkDependencies marks the owning project
 * group for export and records the assignment under the group's "FunctionalScopeAssignments" child
 * key. The assigned scope is marked as well, so the reference attribute names an exported element.
 * Identifier strings come from the entity's own values, and the last revision id comes through the
 * NHibernate session.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Serializes or deserializes entity ProjectGroupFunctionalScopeAssignment.
    /// </summary>
    public class ProjectGroupFunctionalScopeAssignmentExport : EntityExportBase<ProjectGroupFunctionalScopeAssignment, ExportContext>
    {
        /// <inheritdoc/>
        public override void WriteXmiValueAttributes(ProjectGroupFunctionalScopeAssignment entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc/>
        public override void WriteXmiReferenceAttributes(ProjectGroupFunctionalScopeAssignment entity, XmlWriter writer, ExportContext context)
        {
            // write attributes representing referenced entities
            writer.WriteAttributeString("FunctionalScope", context.FunctionalScopeExportInstance.GetXmiId(entity.FunctionalScope, context));
        }

        /// <inheritdoc/>
        public override void WriteFileStreamReferences(ProjectGroupFunctionalScopeAssignment entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc/>
        public override void WriteFileStreams(ProjectGroupFunctionalScopeAssignment entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc/>
        public override void WriteXmiObjectElements(ProjectGroupFunctionalScopeAssignment entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc/>
        public override void MarkDependencies(ProjectGroupFunctionalScopeAssignment entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // special case for child entity that needs a parent before it can be imported
            EntityIdentifier parentIdentifier = GetParentParentProjectGroupIdentifier(entity, context);

            // Flags the assignment as a child entity, matching its registration under the project
            // group on the following lines.
            entityIdentifier.HasParent = true;

            // The group is marked before the assignment is added under
            // "FunctionalScopeAssignments". That key has to match the one the group's exporter
            // reads when it writes its children.
            context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
            this.AddMarkedChildEntity(parentIdentifier, "FunctionalScopeAssignments", entityIdentifier, context);

            // mark FunctionalScope pseudo-parent for export
            EntityIdentifier functionalScopeIdentifier = this.GetAssociatedFunctionalScopeIdentifier(entity, context);
            // When the assignment has no scope, GetAssociatedFunctionalScopeIdentifier returns
            // null and no scope is marked.
            if (functionalScopeIdentifier != null)
            {
                context.GetExporterInstance(functionalScopeIdentifier.Type).MarkForExport(functionalScopeIdentifier, context);
            }
        }

        /// <inheritdoc/>
        public override void MarkChildren(ProjectGroupFunctionalScopeAssignment entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <inheritdoc/>
        public override string GetUuid(ProjectGroupFunctionalScopeAssignment entity, ExportContext context)
        {
            // XmlConvert renders the value in its XML Schema text form, as GetOuid and GetCuid do
            // below.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Gets ProjectGroupFunctionalScopeAssignment's ParentProjectGroup parent identifier.
        /// </summary>
        /// <param name="entity"> The entity. </param>
        /// <param name="context"> Export context. </param>
        /// <returns> Entity identifier. </returns>
        private static EntityIdentifier GetParentParentProjectGroupIdentifier(ProjectGroupFunctionalScopeAssignment entity, ExportContext context)
        {
            // Returns null without a parent group. Otherwise the identifier pairs the group's
            // runtime type with its EntityManager id, so GetExporterInstance can pick the exporter
            // for that type.
            ProjectGroup parent = entity.ParentProjectGroup;
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }

            return null;
        }

        /// <inheritdoc/>
        public override string GetOuid(ProjectGroupFunctionalScopeAssignment entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets ProjectGroupFunctionalScopeAssignment's FunctionalScope parent identifier.
        /// </summary>
        /// <param name="entity"> The entity. </param>
        /// <param name="context"> Export context. </param>
        /// <returns> Entity identifier. </returns>
        private EntityIdentifier GetAssociatedFunctionalScopeIdentifier(ProjectGroupFunctionalScopeAssignment entity, ExportContext context)
        {
            // Built the same way from the assigned scope; the result is null when the assignment
            // has none.
            FunctionalScope entityRefAttribValue = entity.FunctionalScope;
            if (entityRefAttribValue != null)
            {
                return new EntityIdentifier(entityRefAttribValue.GetType(), EntityManager.GetIdentifier(entityRefAttribValue, context));
            }
            
            return null;
        }
        
        /// <inheritdoc/>
        public override string GetCuid(ProjectGroupFunctionalScopeAssignment entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <inheritdoc/>
        public override long GetLastRevisionId(ProjectGroupFunctionalScopeAssignment entity, ExportContext context)
        {
            // The revision is read through the context's NHibernate session; -1 is returned when
            // the assignment has no revision.
            ProjectGroupFunctionalScopeAssignmentRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (entityRevision != null)
            {
                return entityRevision.ProjectGroupFunctionalScopeAssignmentRevisionPointId;
            }

            return -1;
        }
    }
}
