/*
 * Exports a value stream to XMI and adds its own data to what the context's IElement exporter
 * writes for the shared base part. Every override first delegates to that exporter, and the
 * identifiers come wholly from it. Export runs in two phases: MarkDependencies and MarkChildren
 * walk the entity, marking its project and its Budgets and AssignedResourcePools children and
 * recording each child under a named collection key; WriteXmiObjectElements later writes only the
 * children recorded under those same keys. Context settings decide whether the description, the
 * project reference and each child collection are exported, and single children can be skipped by
 * id.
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

    /// <summary>
    /// Export implementation of ValueStream.
    /// </summary>
    public class ValueStreamExport : EntityExportBase<ValueStream, ExportContext>
    {
        /// <inheritdoc />
        public override void WriteXmiValueAttributes(ValueStream entity, XmlWriter writer, ExportContext context)
        {
            // IElement (parent)
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Identifier, Description
            writer.WriteAttributeString("Identifier", entity.Identifier);
            // Identifier is written unconditionally, while Description needs both the export
            // setting for that property and a non-null value; a null value simply omits the
            // attribute.
            if (this.ExportProperty("Description", context) && entity.Description != null)
            {
                writer.WriteAttributeString("Description", entity.Description);
            }
        }

        /// <inheritdoc />
        public override void WriteXmiReferenceAttributes(ValueStream entity, XmlWriter writer, ExportContext context)
        {
            // IElement (parent)
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // ValueStreamProject
            if (this.ExportReferenceEntity(entity, "ValueStreamProject", context) && entity.ValueStreamProject != null)
            {
                // The project is written as the XMI id from the project exporter, so the project
                // itself is exported through its own marking, not inline here.
                writer.WriteAttributeString("ValueStreamProject", context.ProjectExportInstance.GetXmiId(entity.ValueStreamProject, context));
            }
        }

        /// <inheritdoc />
        public override void WriteFileStreamReferences(ValueStream entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // IElement (parent)
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <inheritdoc />
        public override void WriteFileStreams(ValueStream entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // IElement (parent)
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <inheritdoc />
        public override void WriteXmiObjectElements(ValueStream entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // IElement (parent)
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // Collection Budgets
            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "Budgets", context))
            {
                // Only children recorded by MarkChildren (or by a child adding itself, as
                // AssignedResourcePoolExport does) are listed here, so whatever the marking phase
                // skipped never reaches the output. Each child is written by the exporter for its
                // own runtime type, with the collection name passed along.
                context.GetExporterInstance(childEntityIdentifier.Type)
                        .Write(childEntityIdentifier, "Budgets", writer, context);
            }

            // Collection AssignedResourcePools
            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "AssignedResourcePools", context))
            {
                // Budgets are always written before AssignedResourcePools, so the nested elements
                // come out in that order.
                context.GetExporterInstance(childEntityIdentifier.Type)
                        .Write(childEntityIdentifier, "AssignedResourcePools", writer, context);
            }
        }

        /// <inheritdoc />
        public override void MarkDependencies(ValueStream entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // IElement (parent)
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // ValueStreamProject
            EntityIdentifier associatedValueStreamProjectIdentifier = this.GetAssociatedValueStreamProjectIdentifier(entity, context);
            // The identifier is null both when the reference export is turned off and when no
            // project is set; either way nothing is marked.
            if (associatedValueStreamProjectIdentifier != null)
            {
                // The project is only marked for export, not recorded as a child, because it is a
                // reference rather than an owned collection member.
                context.GetExporterInstance(associatedValueStreamProjectIdentifier.Type).MarkForExport(associatedValueStreamProjectIdentifier, context);
            }
        }

        /// <inheritdoc />
        public override void MarkChildren(ValueStream entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // IElement (parent)
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

            // Collection Budgets
            foreach (EntityIdentifier childEntityIdentifier in this.GetChildBudgetsIdentifiers(entity, context))
            {
                // Children are marked together with their own children, so a whole owned subtree
                // is pulled into the export, not just the immediate items.
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                // The key recorded here is the one WriteXmiObjectElements reads back later, so the
                // two strings must stay identical.
                this.AddMarkedChildEntity(entityIdentifier, "Budgets", childEntityIdentifier, context);
            }

            // Collection AssignedResourcePools
            foreach (EntityIdentifier childEntityIdentifier in this.GetChildAssignedResourcePoolsIdentifiers(entity, context))
            {
                // If an assigned resource pool also records itself under this value stream during
                // its own MarkDependencies, the same child may be added under the same key twice.
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "AssignedResourcePools", childEntityIdentifier, context);
            }
        }

        private IEnumerable<EntityIdentifier> GetChildBudgetsIdentifiers(ValueStream entity, ExportContext context)
        {
            // When the context turns this collection off, an empty sequence is returned and no
            // budget is marked or written.
            if (!this.ExportChildEntities(entity, "Budgets", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // The condition accepts every element, so the Where call filters nothing.
            Func<ProjectBudget, bool> childEntityConditions = childEntityInstance => true;

            // The identifiers are gathered into a concrete collection, so the result is built once
            // and not re-evaluated by each caller.
            var childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (ProjectBudget childEntityInstance in entity.Budgets.Where(childEntityConditions))
            {
                // Individual budgets can be excluded by id under the key "ValueStream.Budgets"
                // without turning off the whole collection.
                if (context.IgnoreChildByExport("ValueStream.Budgets", childEntityInstance.Id))
                {
                    continue;
                }

                // The identifier uses the child's runtime type, so the matching exporter is found
                // from the actual type rather than the declared one.
                EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiers.Add(childEntityIdentifier);
            }

            return childEntityIdentifiers;
        }

        /// <inheritdoc />
        public override string GetUuid(ValueStream entity, ExportContext context)
        {
            // The value stream has no identifier fields of its own here; Uuid, Ouid and Cuid all
            // come from the IElement exporter.
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        private IEnumerable<EntityIdentifier> GetChildAssignedResourcePoolsIdentifiers(ValueStream entity, ExportContext context)
        {
            // Same gate as for budgets, checked on the "AssignedResourcePools" collection.
            if (!this.ExportChildEntities(entity, "AssignedResourcePools", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<AssignedResourcePool, bool> childEntityConditions = childEntityInstance => true;

            var childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (AssignedResourcePool childEntityInstance in entity.AssignedResourcePools.Where(childEntityConditions))
            {
                // Exclusion key "ValueStream.AssignedResourcePools" works like the budget one: a
                // matching child id is skipped silently.
                if (context.IgnoreChildByExport("ValueStream.AssignedResourcePools", childEntityInstance.Id))
                {
                    continue;
                }

                EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiers.Add(childEntityIdentifier);
            }

            return childEntityIdentifiers;
        }

        /// <inheritdoc />
        public override string GetOuid(ValueStream entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <inheritdoc />
        public override string GetCuid(ValueStream entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <inheritdoc />
        public override long GetLastRevisionId(ValueStream entity, ExportContext context)
        {
            // The revision is loaded through the context's NHibernate session, and -1 is returned
            // below when the value stream has none.
            ValueStreamRevision lastValueStreamRevision = entity.GetLastRevision(context.NHibernateSession);

            if (lastValueStreamRevision != null)
            {
                return lastValueStreamRevision.ValueStreamRevisionPointId;
            }

            return -1L;
        }

        private EntityIdentifier GetAssociatedValueStreamProjectIdentifier(ValueStream entity, ExportContext context)
        {
            // Gating here as well as in WriteXmiReferenceAttributes keeps marking and writing in
            // step: a project reference that is turned off is neither marked nor written.
            if (!this.ExportReferenceEntity(entity, "ValueStreamProject", context))
            {
                return null;
            }

            Project associatedValueStreamProjectInstance = entity.ValueStreamProject;
            return associatedValueStreamProjectInstance != null
                ? new EntityIdentifier(associatedValueStreamProjectInstance.GetType(), EntityManager.GetIdentifier(associatedValueStreamProjectInstance, context))
                : null;
        }
    }
}
