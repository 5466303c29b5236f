/*
 * Configures an AI assistant with an instruction and an ordered chain of prompts. It holds
 * stereotypes and type names for context, target and relationship elements, plus request and
 * response ExtensionSchema values. It also holds a storage location and an initial IState for
 * target elements.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ConfigurableAiAssistant : IElement
    {
        public ConfigurableAiAssistant()
        {
            // Starts empty, not null. The list order and each prompt's Position and back-reference
            // are not kept in step by this class.
            ConfiguredChainOfThought = new List<ConfigurableAiAssistantPrompt>();
        }

        /// <summary>
        /// AdditionalConfiguration and PropertiesToGenerateForTargetElements are plain strings, so
        /// any structure inside them is read by code outside this class.
        /// </summary>
        public virtual string AdditionalConfiguration { get; set; }

        public virtual IElement AiAssistantStorageLocation { get; set; }

        public virtual bool AiAssistantStorageLocationCanBeChanged { get; set; }

        public virtual string ApiAssistantId { get; set; }

        public virtual bool CanUserPromptsBeAppended { get; set; }

        /// <summary>
        /// The four FullName strings start empty, while the other strings here default to null.
        /// </summary>
        public virtual string ConfigurableAiAssistantTypeFullName { get; set; } = string.Empty;

        public virtual IList<ConfigurableAiAssistantPrompt> ConfiguredChainOfThought { get; set; }

        public virtual string ConfiguredInstruction { get; set; }

        public virtual string ContextElementDescriptionPropertyName { get; set; }

        public virtual IStereoType ContextElementStereoType { get; set; }

        public virtual string ContextEntityOrWrapperTypeFullName { get; set; } = string.Empty;

        public virtual string Description { get; set; }

        public virtual string GenerationTargetLanguage { get; set; }

        public virtual IState InitialStateForTargetElements { get; set; }

        public virtual string PropertiesToGenerateForTargetElements { get; set; }

        public virtual string RShipEntityOrWrapperTypeFullName { get; set; } = string.Empty;

        public virtual ExtensionSchema RequestContextSchema { get; set; }

        public virtual ExtensionSchema ResponseSchema { get; set; }

        public virtual string TargetElementDescriptionPropertyName { get; set; }

        public virtual IStereoType TargetElementStereoType { get; set; }

        public virtual string TargetEntityOrWrapperTypeFullName { get; set; } = string.Empty;

        public virtual IStereoType TargetRshipStereoType { get; set; }
    }
}
