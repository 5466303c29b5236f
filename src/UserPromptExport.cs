/*
 * Exports a single user prompt to XMI as its text and last-used time. Before writing,
 * MarkDependencies marks the owning prompt container and records the prompt under that container's
 * "UserPrompts" key. That key is the one the container's exporter uses when it writes its nested
 * prompt elements, so marking one prompt also brings in its container. A prompt has no children,
 * references or file streams, so those hooks write nothing.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class UserPromptExport : EntityExportBase<UserPrompt, ExportContext>
    {
        public override void WriteXmiValueAttributes(UserPrompt entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("Prompt", entity.Prompt);
            // Utc mode writes the time in UTC with a trailing Z; for example, a local 10:00 at
            // UTC+2 is written as T08:00:00Z.
            writer.WriteAttributeString("LastUsed", XmlConvert.ToString(entity.LastUsed, XmlDateTimeSerializationMode.Utc));
        }

        public override void WriteXmiReferenceAttributes(UserPrompt entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreamReferences(UserPrompt entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            ExportContext context)
        {
        }

        public override void WriteFileStreams(UserPrompt entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(UserPrompt entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(UserPrompt entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier parentContainerIdentifier = GetParentContainerIdentifier(entity, context);
            // Flags the prompt as a child, so it is written nested inside its container rather
            // than on its own.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentContainerIdentifier.Type).MarkForExport(parentContainerIdentifier, context);
            // This "UserPrompts" key must match the one ConfigurableAiAssistantUserPromptsExport
            // reads in WriteXmiObjectElements.
            AddMarkedChildEntity(parentContainerIdentifier, "UserPrompts", entityIdentifier, context);
        }

        public override void MarkChildren(UserPrompt entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(UserPrompt entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns null when the prompt has no Container; otherwise the identifier pairs the
        /// container's runtime type with its entity manager id.
        /// </summary>
        private static EntityIdentifier GetParentContainerIdentifier(UserPrompt entity, ExportContext context)
        {
            ConfigurableAiAssistantUserPrompts parentContainer = entity.Container;
            return parentContainer != null ? new EntityIdentifier(parentContainer.GetType(), EntityManager.GetIdentifier(parentContainer, context)) : null;
        }

        public override string GetOuid(UserPrompt entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(UserPrompt entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
    }
}
