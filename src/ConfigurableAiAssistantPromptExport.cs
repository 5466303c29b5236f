/*
 * Exports a ConfigurableAiAssistantPrompt as a child of its assistant. It writes two value
 * attributes and no references, file streams or nested elements. Marking a prompt also marks its
 * parent assistant and records the prompt as that parent's child under "ConfiguredChainOfThought",
 * the key the assistant exporter reads when writing its object elements. Uuid, Ouid and Cuid come
 * straight from the prompt's own values through XmlConvert.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using ConfigurableAiAssistant = Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant;
using ConfigurableAiAssistantPrompt = Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistantPrompt;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ConfigurableAiAssistantPromptExport : EntityExportBase<ConfigurableAiAssistantPrompt, ExportContext>
	{
        public override void WriteXmiValueAttributes(ConfigurableAiAssistantPrompt entity, XmlWriter writer, ExportContext context)
		{
            // XmlConvert formats Position without culture, so 3 becomes "3". Prompt is written as
            // given, without a null check.
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
            writer.WriteAttributeString("Prompt", entity.Prompt);
        }

        public override void WriteXmiReferenceAttributes(ConfigurableAiAssistantPrompt entity, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteFileStreamReferences(ConfigurableAiAssistantPrompt entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteFileStreams(ConfigurableAiAssistantPrompt entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteXmiObjectElements(ConfigurableAiAssistantPrompt entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        /// <summary>
        /// Requires a parent assistant: with none, the helper returns null and the next lines use
        /// that identifier. HasParent is set on the prompt's identifier before the parent is marked
        /// and the prompt is recorded under the key the assistant exporter reads.
        /// </summary>
        public override void MarkDependencies(ConfigurableAiAssistantPrompt entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier parentConfigurableAiAssistantIdentifier = GetParentConfigurableAiAssistantIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentConfigurableAiAssistantIdentifier.Type).MarkForExport(parentConfigurableAiAssistantIdentifier, context);
            AddMarkedChildEntity(parentConfigurableAiAssistantIdentifier, "ConfiguredChainOfThought", entityIdentifier, context);
        }

        public override void MarkChildren(ConfigurableAiAssistantPrompt entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(ConfigurableAiAssistantPrompt entity, ExportContext context)
        {
	        return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns null when the prompt has no assistant; otherwise it returns an identifier with
        /// the assistant's runtime type, which selects the exporter used in MarkDependencies.
        /// </summary>
        private static EntityIdentifier GetParentConfigurableAiAssistantIdentifier(ConfigurableAiAssistantPrompt entity, ExportContext context)
        {
            var parentEntity = entity.ConfigurableAiAssistant;
            if (parentEntity != null) return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            return null;
        }

        public override string GetOuid(ConfigurableAiAssistantPrompt entity, ExportContext context)
        {
	        return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ConfigurableAiAssistantPrompt entity, ExportContext context)
        {
	        return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns the latest revision's point id from the context's NHibernate session, or -1 when
        /// the prompt has no revision.
        /// </summary>
        public override long GetLastRevisionId(ConfigurableAiAssistantPrompt entity, ExportContext context)
        {
	         global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantPromptRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
        	    if (lastRevision != null) return lastRevision.ConfigurableAiAssistantPromptRevisionPointId;
        	    return -1;
        }

    }
}
