/*
 * Exports a ContextElementConfiguration by walking its relations rather than its own values: it
 * writes no value or reference attributes and no file streams. MarkDependencies marks the parent
 * Project and/or Organization for export and registers this entity as their child. MarkChildren
 * marks every exportable child in its two collections, with their subtrees, and records them under
 * the collection names. WriteXmiObjectElements writes only children recorded under those names, so
 * marking has to happen before writing. The UUID, OUID and CUID are exported as XmlConvert
 * strings, and GetLastRevisionId reads the latest revision through the context's NHibernate
 * session.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class ContextElementConfigurationExport : EntityExportBase<ContextElementConfiguration, ExportContext>
    {
        /// <summary>
        /// Write the entity's values to the given writer.
        /// </summary>
        public override void WriteXmiValueAttributes(ContextElementConfiguration entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Write the entity's references to the given writer.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ContextElementConfiguration entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Adds the file stream references to the table of references for entities of type "ContextElementConfiguration".
        /// </summary>
        public override void WriteFileStreamReferences(ContextElementConfiguration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Adds the binary data to the table of references for entities of type "ContextElementConfiguration".
        /// </summary>
        public override void WriteFileStreams(ContextElementConfiguration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the marked children entities.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public override void WriteXmiObjectElements(ContextElementConfiguration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // The property name here matches the one MarkChildren registers these children under,
            // so only children marked there are written.
            foreach (EntityIdentifier markedElementIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "AvailableHierarchicalQueriesForStereotypes", context))
            {
                // The exporter is looked up by each child's runtime type, so each child is written
                // by the exporter for its own type; the collection name is passed on as the
                // property the child belongs to.
                context.GetExporterInstance(markedElementIdentifier.Type).Write(markedElementIdentifier, "AvailableHierarchicalQueriesForStereotypes", writer, context);
            }

            // This loop runs after the first, so all hierarchical query children come before all
            // document template children in the output.
            foreach (EntityIdentifier markedElementIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "AvailableDocumentTemplatesForStereotypes", context))
            {
                context.GetExporterInstance(markedElementIdentifier.Type).Write(markedElementIdentifier, "AvailableDocumentTemplatesForStereotypes", writer, context);
            }
        }

        /// <summary>
        /// Marks the dependencies for export (e.g. referenced or parent element).
        /// </summary>
        public override void MarkDependencies(ContextElementConfiguration entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // A null result means the entity has no project, and the block below is skipped.
            EntityIdentifier projectIdentifier = GetParentProjectIdentifier(entity, context);

            if (projectIdentifier != null)
            {
                // Set only when a parent exists; an entity with neither a project nor an
                // organization keeps whatever HasParent value it already had.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(projectIdentifier.Type).MarkForExport(projectIdentifier, context);
                // Mirrors what MarkChildren does for its own children, with the project as parent
                // and "ProjectConfiguration" as the property name.
                this.AddMarkedChildEntity(projectIdentifier, "ProjectConfiguration", entityIdentifier, context);
            }

            // Checked independently of the project: an entity with both a project and an
            // organization is marked under both parents.
            EntityIdentifier organizationIdentifier = GetParentOrganizationIdentifier(entity, context);

            if (organizationIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(organizationIdentifier.Type).MarkForExport(organizationIdentifier, context);
                this.AddMarkedChildEntity(organizationIdentifier, "OrganizationConfiguration", entityIdentifier, context);
            }
        }

        /// <summary>
        /// Exports the children.
        /// </summary>
        public override void MarkChildren(ContextElementConfiguration entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The helper yields nothing when ExportChildEntities declines the collection, so no
            // child is marked in that case.
            foreach (EntityIdentifier partIdentifier in GetChildAvailableHierarchicalQueriesForStereotypesIdentifiers(entity, context))
            {
                // Marks the whole subtree of each child, not just the child itself.
                context.GetExporterInstance(partIdentifier.Type).MarkForExportWithChildren(partIdentifier, context);
                // Records the child under the collection name that WriteXmiObjectElements reads
                // back.
                this.AddMarkedChildEntity(entityIdentifier, "AvailableHierarchicalQueriesForStereotypes", partIdentifier, context);
            }

            foreach (EntityIdentifier partIdentifier in GetChildAvailableDocumentTemplatesForStereotypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(partIdentifier.Type).MarkForExportWithChildren(partIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "AvailableDocumentTemplatesForStereotypes", partIdentifier, context);
            }
        }

        private IEnumerable<EntityIdentifier> GetChildAvailableHierarchicalQueriesForStereotypesIdentifiers(ContextElementConfiguration entity, ExportContext context)
        {
            // Returning an empty sequence here skips the collection without touching the entity's
            // children.
            if (!ExportChildEntities(entity, "AvailableHierarchicalQueriesForStereotypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // The predicate accepts every child, so the only filter is IgnoreChildByExport below.
            Func<AvailableHierarchicalQueryForStereotype, bool> childConditionMethod = childEntityInstance => true;

            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (AvailableHierarchicalQueryForStereotype childEntityInstance in entity.AvailableHierarchicalQueriesForStereotypes.Where(childConditionMethod))
            {
                // check whether this child entity instance (uniquely identified by the exporter) is supposed to be ignored by the export
                if (context.IgnoreChildByExport("ContextElementConfiguration.AvailableHierarchicalQueriesForStereotypes", childEntityInstance.Id))
                {
                    // A skipped child is neither marked nor written, since both steps depend on
                    // this list.
                    continue;
                }

                // The identifier pairs the runtime type with the identifier EntityManager assigns
                // in this context; the type later selects the exporter.
                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiers.Add(entityIdentifier);
            }

            return childEntityIdentifiers;
        }

        /// <summary>
        /// Gets the UUID of the entity.
        /// </summary>
        public override string GetUuid(ContextElementConfiguration entity, ExportContext context)
        {
            // XmlConvert gives the culture-independent XML Schema text form of the value.
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Same pattern as the hierarchical query helper, applied to the document template
        /// collection and its own ignore key.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildAvailableDocumentTemplatesForStereotypesIdentifiers(ContextElementConfiguration entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "AvailableDocumentTemplatesForStereotypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<AvailableDocumentTemplateForStereotype, bool> childConditionMethod = childEntityInstance => true;

            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (AvailableDocumentTemplateForStereotype childEntityInstance in entity.AvailableDocumentTemplatesForStereotypes.Where(childConditionMethod))
            {
                // check whether this child entity instance (uniquely identified by the exporter) is supposed to be ignored by the export
                if (context.IgnoreChildByExport("ContextElementConfiguration.AvailableDocumentTemplatesForStereotypes", childEntityInstance.Id))
                {
                    // Ignored children drop out of both marking and writing.
                    continue;
                }

                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiers.Add(entityIdentifier);
            }

            return childEntityIdentifiers;
        }

        /// <summary>
        /// Gets the OUID of the entity.
        /// </summary>
        public override string GetOuid(ContextElementConfiguration entity, ExportContext context)
        {
            // Same XmlConvert conversion as GetUuid.
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets the CUID of the entity.
        /// </summary>
        public override string GetCuid(ContextElementConfiguration entity, ExportContext context)
        {
            // Same XmlConvert conversion as GetUuid.
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets the id of the last revision.
        /// </summary>
        public override long GetLastRevisionId(ContextElementConfiguration entity, ExportContext context)
        {
            // The revision is loaded through the export context's NHibernate session.
            EntityRevisions.ContextElementConfigurationRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                // The revision point id is returned, not an id of the revision object itself.
                return lastRevision.ContextElementConfigurationRevisionPointId;
            }

            // -1 is returned when the entity has no revision.
            return -1;
        }

        /// <summary>
        /// Returns null when the entity has no project; MarkDependencies relies on that to skip the
        /// project branch.
        /// </summary>
        private static EntityIdentifier GetParentProjectIdentifier(ContextElementConfiguration entity, ExportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.Project parentEntity = entity.Project;

            if (parentEntity != null)
            {
                // Built the same way as the child identifiers, from the runtime type and the
                // EntityManager identifier.
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }

            return null;
        }

        /// <summary>
        /// Returns null when the entity has no organization, which makes MarkDependencies skip the
        /// organization branch.
        /// </summary>
        private static EntityIdentifier GetParentOrganizationIdentifier(ContextElementConfiguration entity, ExportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.Organization parentEntity = entity.Organization;

            if (parentEntity != null)
            {
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }

            return null;
        }
    }
}
