/*
 * Exports one prompt container to XMI, along with the assistant it references and the user prompts
 * it owns. Marking comes first: MarkDependencies pulls in the owning project user and the
 * assistant, and MarkChildren marks each selected prompt and records it under the "UserPrompts"
 * key. Writing then reads back the children recorded under that same key and hands each to its own
 * exporter, and it writes the assistant only as a reference id. The string keys passed to
 * AddMarkedChildEntity and GetMarkedChildrenIdentifiers must match between these steps.
 */
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ConfigurableAiAssistantUserPromptsExport : EntityExportBase<ConfigurableAiAssistantUserPrompts, ExportContext>
    {
        /// <summary>
        /// No value attributes are written; the container shows up only through its assistant
        /// reference and its nested prompt elements.
        /// </summary>
        public override void WriteXmiValueAttributes(ConfigurableAiAssistantUserPrompts entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiReferenceAttributes(ConfigurableAiAssistantUserPrompts entity, XmlWriter writer, ExportContext context)
        {
            // The assistant is written as an XMI id from the assistant exporter in the context,
            // not inline, which is why MarkDependencies marks the assistant for export when one is
            // set.
            writer.WriteAttributeString("ConfigurableAiAssistant", context.ConfigurableAiAssistantExportInstance.GetXmiId(entity.ConfigurableAiAssistant, context));
        }

        /// <summary>
        /// The container has no file content of its own, so both file-stream hooks write nothing.
        /// </summary>
        public override void WriteFileStreamReferences(ConfigurableAiAssistantUserPrompts entity,
 EntityIdentifier entityIdentifier, XmlWriter writer,
 ExportContext context)
        {
        }

        public override void WriteFileStreams(ConfigurableAiAssistantUserPrompts entity,
 EntityIdentifier entityIdentifier, XmlWriter writer,
 ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ConfigurableAiAssistantUserPrompts entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            ExportContext context)
        {
            // Uses the same "UserPrompts" key that MarkChildren passes to AddMarkedChildEntity;
            // renaming one without the other would leave the prompts unwritten.
            foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(
                entityIdentifier, "UserPrompts", context))
            {
                // The exporter is chosen by the child's runtime type, so each prompt is written by
                // whichever exporter the context maps to that type.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(
                    childEntityIdentifier, "UserPrompts",
                    writer, context);
            }
        }

        public override void MarkDependencies(ConfigurableAiAssistantUserPrompts entity, EntityIdentifier entityIdentifier,
            ExportContext context)
        {
            EntityIdentifier projectUserIdentifier = GetParentProjectUserIdentifier(entity, context);
            // Flags the entity as a child, so it is reached through its project user rather than
            // standing alone.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(projectUserIdentifier.Type).MarkForExport(projectUserIdentifier, context);
            // Records this container under the project user with the
            // "ConfigurableAiAssistantUserPrompts" key, so the project user's export can find it
            // among its children.
            AddMarkedChildEntity(projectUserIdentifier, "ConfigurableAiAssistantUserPrompts", entityIdentifier,
                context);

            // Null when there is no assistant; no assistant is marked then.
            var configurableAiAssistantIdentifier = GetAssociatedConfigurableAiAssistantIdentifier(entity, context);
            if (configurableAiAssistantIdentifier != null)
            {
                context.GetExporterInstance(configurableAiAssistantIdentifier.Type)
                    .MarkForExport(configurableAiAssistantIdentifier, context);
            }
        }

        public override void MarkChildren(ConfigurableAiAssistantUserPrompts entity, EntityIdentifier entityIdentifier,
            ExportContext context)
        {
            // Children are marked together with their own children, and each one is then recorded
            // under this container with the key that WriteXmiObjectElements reads.
            foreach (EntityIdentifier childEntityIdentifier in
                GetChildUserPromptsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(
                    childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "UserPrompts",
                    childEntityIdentifier, context);
            }
        }

        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildUserPromptsIdentifiers(
            ConfigurableAiAssistantUserPrompts entity, ExportContext context)
        {
            // When the context turns off child export for this role, no prompts are marked, and
            // the container is exported empty.
            if (!ExportChildEntities(entity, "UserPrompts", context))
            {
                return System.Linq.Enumerable.Empty<EntityIdentifier>();
            }

            // Keeps every item, so the only filtering is ExportChildEntities above and
            // IgnoreChildByExport below.
            System.Func<UserPrompt, bool> predicate =
                childEntityInstance =>
                {
                    return true;
                };

            var ChildUserPromptsIdentifiersCollection = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (UserPrompt ChildUserPromptsItem in
                entity.UserPrompts.Where(predicate))
            {
                // A prompt is skipped one by one when the context lists its Id for the
                // "ConfigurableAiAssistantUserPrompts.UserPrompts" role.
                if (!context.IgnoreChildByExport(
                    "ConfigurableAiAssistantUserPrompts.UserPrompts", ChildUserPromptsItem.Id))
                {
                    EntityIdentifier ChildUserPromptsIdentifier = new EntityIdentifier(
                        ChildUserPromptsItem.GetType(), EntityManager.GetIdentifier(ChildUserPromptsItem, context));

                    ChildUserPromptsIdentifiersCollection.Add(ChildUserPromptsIdentifier);
                }
            }

            return ChildUserPromptsIdentifiersCollection;
        }

        /// <summary>
        /// Each of the three ids is formatted with XmlConvert, so the exported text follows XML
        /// schema lexical rules.
        /// </summary>
        public override string GetUuid(ConfigurableAiAssistantUserPrompts entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ConfigurableAiAssistantUserPrompts entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null when the container has no ProjectUser; otherwise the identifier pairs the
        /// runtime type with the entity manager's id.
        /// </summary>
        private static EntityIdentifier GetParentProjectUserIdentifier(ConfigurableAiAssistantUserPrompts entity, ExportContext context)
        {
            ProjectUser projectUser = entity.ProjectUser;
            return projectUser != null ? new EntityIdentifier(projectUser.GetType(), EntityManager.GetIdentifier(projectUser, context)) : null;
        }

        public override string GetCuid(ConfigurableAiAssistantUserPrompts entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        private EntityIdentifier GetAssociatedConfigurableAiAssistantIdentifier(
            ConfigurableAiAssistantUserPrompts entity, ExportContext context)
        {
            ConfigurableAiAssistant configurableAiAssistant = entity.ConfigurableAiAssistant;
            if (configurableAiAssistant == null)
            {
                return null;
            }

            return new EntityIdentifier(configurableAiAssistant.GetType(), EntityManager.GetIdentifier(configurableAiAssistant, context));
        }
    }
}
