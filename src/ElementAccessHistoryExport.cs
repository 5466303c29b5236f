using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Export instance for entity type 'ElementAccessHistory'.
    /// </summary>
    public class ElementAccessHistoryExport : EntityExportBase<ElementAccessHistory, ExportContext>
    {
        /// <summary>
        /// Writes all XMI value attributes of <paramref name="entity"/> to the output stream used by <paramref name="writer"/>, if any.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="writer">The xml writer to use.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void WriteXmiValueAttributes(ElementAccessHistory entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all XMI reference attributes of <paramref name="entity"/> to the output stream used by <paramref name="writer"/>, if any.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="writer">The xml writer to use.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void WriteXmiReferenceAttributes(ElementAccessHistory entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes outgoing file stream references of <paramref name="entity"/> to the output stream used by <paramref name="writer"/>, if any.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityIdentifier">The entity descriptor.</param>
        /// <param name="writer">The xml writer to use.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void WriteFileStreamReferences(ElementAccessHistory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes inread file stream of <paramref name="entity"/> to the content stream in xml format, using <paramref name="writer"/>, if any.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityIdentifier">The entity descriptor.</param>
        /// <param name="writer">The xml writer to use.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void WriteFileStreams(ElementAccessHistory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all XMI object elements.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityIdentifier">The entity descriptor.</param>
        /// <param name="writer">The xml writer to use.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void WriteXmiObjectElements(ElementAccessHistory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Only children marked earlier by MarkChildren are written here, so an access skipped
            // by IgnoreChildByExport or by ExportChildEntities never appears in the output even
            // though the history holds it.
            foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ElementAccesses", context))
            {
                // Each child is written by the exporter registered for its runtime type, under the
                // collection name "ElementAccesses", which must match the name the importer tests
                // for in MergeChildElement and IsXmiChildElement.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ElementAccesses", writer, context);
            }
        }

        /// <summary>
        /// Marks the dependencies using the 'ExportContext' and performs checks, like check for entity cycles.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityIdentifier">The entity descriptor.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void MarkDependencies(ElementAccessHistory entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The identifier is null when the history has no ProjectUser; such a history has no
            // parent to be nested under, so nothing further is marked for it.
            EntityIdentifier projectUserIdentifier = GetParentProjectUserIdentifier(entity, context);
            if (projectUserIdentifier == null)
            {
                return;
            }

            // The history is flagged as having a parent so it is written nested under its project
            // user rather than on its own.
            entityIdentifier.HasParent = true;
            // The owning project user is marked for export first, so the history can be registered
            // as its child under the property name "ElementAccessHistory".
            context.GetExporterInstance(projectUserIdentifier.Type).MarkForExport(projectUserIdentifier, context);
            // This property name must equal the one SetParent and IsMergeOrCreateAllowed compare
            // against on import.
            AddMarkedChildEntity(projectUserIdentifier, "ElementAccessHistory", entityIdentifier, context);
        }

        /// <summary>
        /// Evaluates all children and marks them for export.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityIdentifier">The entity descriptor.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void MarkChildren(ElementAccessHistory entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Each access is marked together with its own children and recorded under
            // "ElementAccesses", which is the list WriteXmiObjectElements later walks.
            foreach (EntityIdentifier childEntityIdentifier in GetChildElementAccessesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ElementAccesses", childEntityIdentifier, context);
            }
        }

        private IEnumerable<EntityIdentifier> GetChildElementAccessesIdentifiers(ElementAccessHistory entity, ExportContext context)
        {
            // When the context says this collection is not exported, no access is marked and the
            // history is written with no children.
            if (!ExportChildEntities(entity, "ElementAccesses", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // The predicate accepts every child; it keeps the same shape as filtered collections,
            // so the filter step costs nothing here.
            Func<ElementAccess, bool> predicate = childEntityInstance => true;

            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();

            // An empty ElementAccesses collection yields an empty result, not null.
            foreach (ElementAccess childEntity in entity.ElementAccesses.Where(predicate))
            {
                // The key is the qualified name "ElementAccessHistory.ElementAccesses" plus the
                // child id, so an exclusion set up for one access leaves the rest of the history
                // exported.
                if (context.IgnoreChildByExport("ElementAccessHistory.ElementAccesses", childEntity.Id))
                {
                    continue;
                }

                // The runtime type of the child is used, so a derived access type is routed to its
                // own exporter.
                EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
                childEntityIdentifiers.Add(childEntityIdentifier);
            }

            return childEntityIdentifiers;
        }

        /// <summary>
        /// Gets the unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="context">The 'ExportContext'.</param>
        /// <returns>The formatted unique identifier of <paramref name="entity"/>.</returns>
        public override string GetUuid(ElementAccessHistory entity, ExportContext context)
        {
            // The Guid is written in the XML canonical form that XmlConvert.ToGuid reads back on
            // import.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Gets the original unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="context">The 'ExportContext'.</param>
        /// <returns>The formatted original unique identifier of <paramref name="entity"/>.</returns>
        public override string GetOuid(ElementAccessHistory entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null when the history is not attached to a project user; callers must handle
        /// that case.
        /// </summary>
        private static EntityIdentifier GetParentProjectUserIdentifier(ElementAccessHistory entity, ExportContext context)
        {
            ProjectUser parentEntity = entity.ProjectUser;

            if (parentEntity != null)
            {
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }

            return null;
        }

        /// <summary>
        /// Gets the common unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="context">The 'ExportContext'.</param>
        /// <returns>The formatted common unique identifier of <paramref name="entity"/>.</returns>
        public override string GetCuid(ElementAccessHistory entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
    }
}
