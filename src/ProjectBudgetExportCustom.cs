namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System.Xml;

    /// <summary>
    /// Exporter for ProjectBudget entities
    /// </summary>
    public partial class ProjectBudgetExport : EntityExportBase<ProjectBudget, ExportContext>
    {
        /// <summary>
        /// Marks all dependencies.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void MarkDependencies(ProjectBudget entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // A budget can hang under a project, a value stream, or both; each parent found is
            // handled in the same way.
            EntityIdentifier parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
            if (null != parentProjectIdentifier)
            {
                // Marked as having a parent so the budget is written nested under that parent
                // rather than at top level.
                entityIdentifier.HasParent = true;
                // The parent is queued for export too, so the budget never arrives without the
                // container it belongs to.
                context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
                // Registers the budget under the parent's "Budgets" collection; the importer on
                // the other side relies on that name.
                AddMarkedChildEntity(parentProjectIdentifier, "Budgets", entityIdentifier, context);
            }

            EntityIdentifier parentValueStreamIdentifier = GetParentValueStreamIdentifier(entity, context);
            if (null != parentValueStreamIdentifier)
            {
                // Repeated for the value stream, so a budget with both parents is registered under
                // both of them.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentValueStreamIdentifier.Type).MarkForExport(parentValueStreamIdentifier, context);
                AddMarkedChildEntity(parentValueStreamIdentifier, "Budgets", entityIdentifier, context);
            }
        }

        /// <summary>
        /// Marks all childs.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void MarkChildren(ProjectBudget entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Gets the UUID value.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The UUID value.
        /// </returns>
        public override string GetUuid(ProjectBudget entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        private static EntityIdentifier GetParentProjectIdentifier(ProjectBudget entity, ExportContext context)
        {
            Entities.Project parentObject = entity.Project;
            if (null != parentObject)
            {
                // The runtime type is used, so an NHibernate proxy or subclass yields whatever
                // type GetType reports for the instance.
                return new EntityIdentifier(parentObject.GetType(), EntityManager.GetIdentifier(parentObject, context));
            }

            return null;
        }

        /// <summary>
        /// Gets the OUID value.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The OUID value.
        /// </returns>
        public override string GetOuid(ProjectBudget entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        private static EntityIdentifier GetParentValueStreamIdentifier(ProjectBudget entity, ExportContext context)
        {
            Entities.ValueStream parentObject = entity.ValueStream;
            if (null != parentObject)
            {
                return new EntityIdentifier(parentObject.GetType(), EntityManager.GetIdentifier(parentObject, context));
            }

            return null;
        }

        /// <summary>
        /// Gets the CUID value.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The CUID value.
        /// </returns>
        public override string GetCuid(ProjectBudget entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets the last revision identifier.
        /// </summary>
        /// <param name="entity">The entity to export.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The last revision identifier.
        /// </returns>
        public override long GetLastRevisionId(ProjectBudget entity, ExportContext context)
        {
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (null != lastRevision)
            {
                return lastRevision.ProjectBudgetRevisionPointId;
            }

            // -1 marks a budget that has no stored revision.
            return -1;
        }
    }
}
