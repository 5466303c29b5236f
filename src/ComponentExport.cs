/*
 * Serializes a Component into XMI-style XML through the EntityExportBase hooks. Its own values
 * become attributes, and its ViewTypes and CommandExtensionViewTypes collections become nested
 * child elements. Export runs in two phases that share state through the ExportContext.
 * MarkChildren first collects child identifiers, hands each to its own exporter for marking, and
 * records it under a role name. WriteXmiObjectElements later reads the marked children back by the
 * same role names and delegates the writing to each child's exporter. The component declares no
 * dependencies, file streams or reference attributes, and returns null for its UUID, OUID and
 * CUID.
 */
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ComponentExport : EntityExportBase<Component, ExportContext>
    {
        /// <summary>
        /// Writes six attributes in a fixed order; the non-string values go through XmlConvert so
        /// they are written in culture-independent XML form.
        /// </summary>
        public override void WriteXmiValueAttributes(Component entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("ComponentUuid", XmlConvert.ToString(entity.ComponentUuid));
            writer.WriteAttributeString("ComponentVersion", entity.ComponentVersion);
            writer.WriteAttributeString("Namespace", entity.Namespace);
            writer.WriteAttributeString("ComponentPath", entity.ComponentPath);
            writer.WriteAttributeString("IsCoreComponent", XmlConvert.ToString(entity.IsCoreComponent));
        }

        public override void WriteXmiReferenceAttributes(Component entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreamReferences(Component entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(Component entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Children are taken from what MarkChildren recorded in the context, not from the entity's
        /// collections, so a child filtered out during marking is not written here. All ViewTypes
        /// are written before any CommandExtensionViewTypes, each by the exporter the context
        /// resolves from the child's runtime type.
        /// </summary>
        public override void WriteXmiObjectElements(Component entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ViewTypes", context))
            {
                // The role string must stay identical to the literal used with
                // AddMarkedChildEntity in MarkChildren, since both name the same role.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ViewTypes", writer, context);
            }

            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "CommandExtensionViewTypes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "CommandExtensionViewTypes", writer, context);
            }
        }

        public override void MarkDependencies(Component entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override void MarkChildren(Component entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // One-to-many association with relation 1 => *
            foreach (var childEntityIdentifier in GetChildViewTypesIdentifiers(entity, context))
            {
                // The child's exporter is asked to mark it through MarkForExportWithChildren
                // before this component records it under the ViewTypes role.
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ViewTypes", childEntityIdentifier, context);
            }

            // One-to-many association with relation 1 => *
            foreach (var childEntityIdentifier in GetChildCommandExtensionViewTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "CommandExtensionViewTypes", childEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Component supplies no UUID, and GetOuid and GetCuid likewise return null, whereas
        /// ProfileComponentExport converts stored values.
        /// </summary>
        public override string GetUuid(Component entity, ExportContext context)
        {
            return null;
        }

        /// <summary>
        /// Returns an empty sequence when ExportChildEntities rejects the ViewTypes role for this
        /// entity. Otherwise it drops each child whose Id is ignored under the key
        /// "Component.ViewTypes", and pairs the runtime type of each remaining child with the
        /// identifier EntityManager gives it. ToList evaluates the query immediately, so the
        /// collection is read once, when MarkChildren calls this.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildViewTypesIdentifiers(Component entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ViewTypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            return
                (from childEntityInstance
                in entity.ViewTypes
                where
                true
                where
                    !context.IgnoreChildByExport("Component.ViewTypes", childEntityInstance.Id)
                let identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context))
                select identifier).ToList();
        }

        /// <summary>
        /// Same filtering as GetChildViewTypesIdentifiers, applied to CommandExtensionViewTypes
        /// with the ignore key "Component.CommandExtensionViewTypes".
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildCommandExtensionViewTypesIdentifiers(Component entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "CommandExtensionViewTypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            return
                (from childEntityInstance
                in entity.CommandExtensionViewTypes
                where
                true
                where
                    !context.IgnoreChildByExport("Component.CommandExtensionViewTypes", childEntityInstance.Id)
                let identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context))
                select identifier).ToList();
        }

        /// <summary>
        /// Gets the OUID of an entity.
        /// </summary>
        /// <param name="entity">The instance to get the OUID from.</param>
        /// <returns>The OUID of the given <paramref name="entity"/>.</returns>
        public override string GetOuid(Component entity, ExportContext context)
        {
            return null;
        }

        /// <summary>
        /// Gets the CUID of an entity.
        /// </summary>
        /// <param name="entity">The instance to get the CUID from.</param>
        /// <returns>The CUID of the given <paramref name="entity"/>.</returns>
        public override string GetCuid(Component entity, ExportContext context)
        {
            return null;
        }
    }
}
