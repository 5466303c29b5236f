/*
 * Exports a ConfigurableAiAssistant entity to XMI through an XmlWriter. Each override first runs
 * the matching method of the element exporter (context.IElementExportInstance) and then adds the
 * assistant's own data. Scalar properties become value attributes. Single references become
 * attributes that hold the XMI id produced by the exporter for the referenced kind.
 * MarkDependencies and MarkChildren put the referenced entities and the ConfiguredChainOfThought
 * prompts into the export through the context, and WriteXmiObjectElements writes the prompts that
 * were recorded as marked children under that key.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Collections.Generic;
using ConfigurableAiAssistant = Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant;
using ConfigurableAiAssistantPrompt = Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistantPrompt;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ConfigurableAiAssistantExport : EntityExportBase<ConfigurableAiAssistant, ExportContext>
	{
	    /// <summary>
	    /// The element's attributes are written before the assistant's own. Four type-name
	    /// attributes and two booleans are written with no ExportProperty or null check. The
	    /// optional strings are written only when ExportProperty accepts the property name and the
	    /// value is non-null, so an excluded or null property leaves no attribute at all.
	    /// </summary>
	    public override void WriteXmiValueAttributes(ConfigurableAiAssistant entity, XmlWriter writer, ExportContext context)
		{ 
	        context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

	            writer.WriteAttributeString("ConfigurableAiAssistantTypeFullName", entity.ConfigurableAiAssistantTypeFullName);
	            if (ExportProperty("Description", context) && entity.Description != null) writer.WriteAttributeString("Description", entity.Description);
	            writer.WriteAttributeString("ContextEntityOrWrapperTypeFullName", entity.ContextEntityOrWrapperTypeFullName);
	            writer.WriteAttributeString("TargetEntityOrWrapperTypeFullName", entity.TargetEntityOrWrapperTypeFullName);
	            writer.WriteAttributeString("RShipEntityOrWrapperTypeFullName", entity.RShipEntityOrWrapperTypeFullName);
	            // XmlConvert writes booleans in XML Schema form, so true becomes "true" and false
	            // becomes "false", independent of culture.
	            writer.WriteAttributeString("AiAssistantStorageLocationCanBeChanged", XmlConvert.ToString(entity.AiAssistantStorageLocationCanBeChanged));
	            if (ExportProperty("ConfiguredInstruction", context) && entity.ConfiguredInstruction != null) writer.WriteAttributeString("ConfiguredInstruction", entity.ConfiguredInstruction);
	            writer.WriteAttributeString("CanUserPromptsBeAppended", XmlConvert.ToString(entity.CanUserPromptsBeAppended));
	            if (ExportProperty("PropertiesToGenerateForTargetElements", context) && entity.PropertiesToGenerateForTargetElements != null) writer.WriteAttributeString("PropertiesToGenerateForTargetElements", entity.PropertiesToGenerateForTargetElements);
	            if (ExportProperty("GenerationTargetLanguage", context) && entity.GenerationTargetLanguage != null) writer.WriteAttributeString("GenerationTargetLanguage", entity.GenerationTargetLanguage);
	            if (ExportProperty("AdditionalConfiguration", context) && entity.AdditionalConfiguration != null) writer.WriteAttributeString("AdditionalConfiguration", entity.AdditionalConfiguration);
	            if (ExportProperty("ApiAssistantId", context) && entity.ApiAssistantId != null) writer.WriteAttributeString("ApiAssistantId", entity.ApiAssistantId);
	            if (ExportProperty("ContextElementDescriptionPropertyName", context) && entity.ContextElementDescriptionPropertyName != null) writer.WriteAttributeString("ContextElementDescriptionPropertyName", entity.ContextElementDescriptionPropertyName);
	            if (ExportProperty("TargetElementDescriptionPropertyName", context) && entity.TargetElementDescriptionPropertyName != null) writer.WriteAttributeString("TargetElementDescriptionPropertyName", entity.TargetElementDescriptionPropertyName);

		}

        /// <summary>
        /// Only XMI ids are written here, not the referenced data. The id comes from the exporter
        /// for the referenced kind: the element exporter for the storage location, the stereotype
        /// exporter for the three stereotypes, the extension schema exporter for both schemas and
        /// the state exporter for the initial state. Each attribute appears only when
        /// ExportReferenceEntity permits that reference and it is set.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ConfigurableAiAssistant entity, XmlWriter writer, ExportContext context)
        {
	        context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // The second if is the brace-less body of the first, so the attribute needs both
            // conditions. A statement inserted between the two lines would change what the first
            // condition guards.
            if (ExportReferenceEntity(entity, "AiAssistantStorageLocation", context))	
            if (entity.AiAssistantStorageLocation != null) writer.WriteAttributeString("AiAssistantStorageLocation", context.IElementExportInstance.GetXmiId(entity.AiAssistantStorageLocation, context));	
            if (ExportReferenceEntity(entity, "TargetRshipStereoType", context))	
            if (entity.TargetRshipStereoType != null) writer.WriteAttributeString("TargetRshipStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.TargetRshipStereoType, context));	
            if (ExportReferenceEntity(entity, "TargetElementStereoType", context))	
            if (entity.TargetElementStereoType != null) writer.WriteAttributeString("TargetElementStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.TargetElementStereoType, context));	
            if (ExportReferenceEntity(entity, "ContextElementStereoType", context))	
            if (entity.ContextElementStereoType != null) writer.WriteAttributeString("ContextElementStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.ContextElementStereoType, context));	
            if (ExportReferenceEntity(entity, "RequestContextSchema", context))
                if (entity.RequestContextSchema != null) writer.WriteAttributeString("RequestContextSchema", context.ExtensionSchemaExportInstance.GetXmiId(entity.RequestContextSchema, context));
            if (ExportReferenceEntity(entity, "InitialStateForTargetElements", context))
                if (entity.InitialStateForTargetElements != null) writer.WriteAttributeString("InitialStateForTargetElements", context.IStateExportInstance.GetXmiId(entity.InitialStateForTargetElements, context));
            if (ExportReferenceEntity(entity, "ResponseSchema", context))
                if (entity.ResponseSchema != null) writer.WriteAttributeString("ResponseSchema", context.ExtensionSchemaExportInstance.GetXmiId(entity.ResponseSchema, context));

        }

        /// <summary>
        /// Both file-stream methods only delegate to the element exporter; the assistant adds no
        /// streams of its own.
        /// </summary>
        public override void WriteFileStreamReferences(ConfigurableAiAssistant entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
	        context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);


        }

        public override void WriteFileStreams(ConfigurableAiAssistant entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
	        context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

        }

        /// <summary>
        /// After the element's own object elements, each prompt recorded under
        /// "ConfiguredChainOfThought" is written by the exporter looked up for its runtime type,
        /// with the same string passed as the role name. The key must stay identical to the one
        /// used in MarkChildren and in the prompt exporter's MarkDependencies, or recorded prompts
        /// are not found here.
        /// </summary>
        public override void WriteXmiObjectElements(ConfigurableAiAssistant entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
	        context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ConfiguredChainOfThought", context))
	        {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ConfiguredChainOfThought", writer, context);
	        }

        }

        /// <summary>
        /// Marks each entity that WriteXmiReferenceAttributes may refer to, so an exported id has
        /// its entity in the export too. Each helper applies the same ExportReferenceEntity check
        /// and null check as the attribute writer and returns null when either fails; in that case
        /// nothing is marked.
        /// </summary>
        public override void MarkDependencies(ConfigurableAiAssistant entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
	        context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            EntityIdentifier associatedAiAssistantStorageLocationIdentifier = GetAssociatedAiAssistantStorageLocationIdentifier(entity, context);
            if (associatedAiAssistantStorageLocationIdentifier != null) context.GetExporterInstance(associatedAiAssistantStorageLocationIdentifier.Type).MarkForExport(associatedAiAssistantStorageLocationIdentifier, context);
            EntityIdentifier associatedTargetRshipStereoTypeIdentifier = GetAssociatedTargetRshipStereoTypeIdentifier(entity, context);
            if (associatedTargetRshipStereoTypeIdentifier != null) context.GetExporterInstance(associatedTargetRshipStereoTypeIdentifier.Type).MarkForExport(associatedTargetRshipStereoTypeIdentifier, context);
            EntityIdentifier associatedTargetElementStereoTypeIdentifier = GetAssociatedTargetElementStereoTypeIdentifier(entity, context);
            if (associatedTargetElementStereoTypeIdentifier != null) context.GetExporterInstance(associatedTargetElementStereoTypeIdentifier.Type).MarkForExport(associatedTargetElementStereoTypeIdentifier, context);
            EntityIdentifier associatedContextElementStereoTypeIdentifier = GetAssociatedContextElementStereoTypeIdentifier(entity, context);
            if (associatedContextElementStereoTypeIdentifier != null) context.GetExporterInstance(associatedContextElementStereoTypeIdentifier.Type).MarkForExport(associatedContextElementStereoTypeIdentifier, context);
            EntityIdentifier associatedRequestContextSchemaIdentifier = GetAssociatedRequestContextSchemaIdentifier(entity, context);
            if (associatedRequestContextSchemaIdentifier != null) context.GetExporterInstance(associatedRequestContextSchemaIdentifier.Type).MarkForExport(associatedRequestContextSchemaIdentifier, context);
            EntityIdentifier associatedInitialStateForTargetElementsIdentifier = GetAssociatedInitialStateForTargetElementsIdentifier(entity, context);
            if (associatedInitialStateForTargetElementsIdentifier != null) context.GetExporterInstance(associatedInitialStateForTargetElementsIdentifier.Type).MarkForExport(associatedInitialStateForTargetElementsIdentifier, context);
            EntityIdentifier associatedResponseSchemaIdentifier = GetAssociatedResponseSchemaIdentifier(entity, context);
            if (associatedResponseSchemaIdentifier != null) context.GetExporterInstance(associatedResponseSchemaIdentifier.Type).MarkForExport(associatedResponseSchemaIdentifier, context);

        }

        /// <summary>
        /// Each selected prompt is marked together with its own children and then recorded as a
        /// child of this assistant under "ConfiguredChainOfThought". That record is what
        /// WriteXmiObjectElements reads back when writing.
        /// </summary>
        public override void MarkChildren(ConfigurableAiAssistant entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
	        context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

			foreach (EntityIdentifier childEntityIdentifier in GetChildConfiguredChainOfThoughtIdentifiers(entity, context))
			{
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "ConfiguredChainOfThought", childEntityIdentifier, context);
			}

        }

        /// <summary>
        /// Returns an empty sequence when ExportChildEntities rejects the role for this assistant.
        /// Otherwise it returns one identifier per prompt that the context does not ignore.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildConfiguredChainOfThoughtIdentifiers(ConfigurableAiAssistant entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ConfiguredChainOfThought", context)) return System.Linq.Enumerable.Empty<EntityIdentifier>();
            // The predicate returns true for every prompt, so this Where keeps the whole
            // collection; the per-prompt exclusion happens in the loop below.
            var filteredEntities = System.Linq.Enumerable.Where(entity.ConfiguredChainOfThought, delegate (ConfigurableAiAssistantPrompt childEntityInstance)
            {
                return true;
            });
            // The result is built into a Collection, so callers get a finished list and the prompt
            // collection is enumerated only once per call.
            var Result = new Collection<EntityIdentifier>();
            
    		foreach (ConfigurableAiAssistantPrompt childEntityInstance in filteredEntities)
            	{
                    // Exclusion is decided per prompt by the qualified role name and the prompt's
                    // Id. For example, if the context ignores Id 7 under this role, that prompt is
                    // neither marked nor written, while its siblings still are.
                    if (context.IgnoreChildByExport("ConfigurableAiAssistant.ConfiguredChainOfThought", childEntityInstance.Id)) continue;
                	// The identifier pairs the prompt's runtime type with the id from
                	// EntityManager; GetExporterInstance later uses that type to find the prompt
                	// exporter.
                	EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
            		Result.Add(childEntityIdentifier);
            	}
            return Result;
        }

        /// <summary>
        /// GetUuid, GetOuid and GetCuid return the element exporter's value for this entity
        /// unchanged.
        /// </summary>
        public override string GetUuid(ConfigurableAiAssistant entity, ExportContext context)
        {
	        return context.IElementExportInstance.GetUuid(entity, context);

        }
		
        public override string GetOuid(ConfigurableAiAssistant entity, ExportContext context)
        {
	        return context.IElementExportInstance.GetOuid(entity, context);

        }
        /// <summary>
        /// Every GetAssociated helper follows this pattern. It returns null when
        /// ExportReferenceEntity rejects the reference or the reference is unset. Otherwise it
        /// returns an identifier built from the referenced entity's runtime type and its
        /// EntityManager id.
        /// </summary>
        private EntityIdentifier GetAssociatedAiAssistantStorageLocationIdentifier(ConfigurableAiAssistant entity, ExportContext context)
		{
            if (!ExportReferenceEntity(entity, "AiAssistantStorageLocation", context)) return null;
            var associatedEntity = entity.AiAssistantStorageLocation;
        	if (associatedEntity == null) return null;
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));

		}

        public override string GetCuid(ConfigurableAiAssistant entity, ExportContext context)
        {
	        return context.IElementExportInstance.GetCuid(entity, context);

        }

        private EntityIdentifier GetAssociatedTargetRshipStereoTypeIdentifier(ConfigurableAiAssistant entity, ExportContext context)
		{
            if (!ExportReferenceEntity(entity, "TargetRshipStereoType", context)) return null;
            var associatedEntity = entity.TargetRshipStereoType;
        	if (associatedEntity == null) return null;
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));

		}

        /// <summary>
        /// Loads the latest revision through the context's NHibernate session and returns its
        /// revision point id. It returns -1 when there is none, for example an assistant that has
        /// never been revised yields -1.
        /// </summary>
        public override long GetLastRevisionId(ConfigurableAiAssistant entity, ExportContext context)
        {
	         global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
        	    if (lastRevision != null) return lastRevision.ConfigurableAiAssistantRevisionPointId;
        	    return -1;
        }

        private EntityIdentifier GetAssociatedTargetElementStereoTypeIdentifier(ConfigurableAiAssistant entity, ExportContext context)
		{
            if (!ExportReferenceEntity(entity, "TargetElementStereoType", context)) return null;
            var associatedEntity = entity.TargetElementStereoType;
        	if (associatedEntity == null) return null;
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));

		}

        private EntityIdentifier GetAssociatedContextElementStereoTypeIdentifier(ConfigurableAiAssistant entity, ExportContext context)
		{
            if (!ExportReferenceEntity(entity, "ContextElementStereoType", context)) return null;
            var associatedEntity = entity.ContextElementStereoType;
        	if (associatedEntity == null) return null;
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));

		}

        /// <summary>
        /// The schema and state helpers use the same null rules as the stereotype helpers above;
        /// only the property read differs.
        /// </summary>
        private EntityIdentifier GetAssociatedRequestContextSchemaIdentifier(ConfigurableAiAssistant entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "RequestContextSchema", context)) return null;
            var associatedEntity = entity.RequestContextSchema;
            if (associatedEntity == null) return null;
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        private EntityIdentifier GetAssociatedInitialStateForTargetElementsIdentifier(ConfigurableAiAssistant entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "InitialStateForTargetElements", context)) return null;
            var associatedEntity = entity.InitialStateForTargetElements;
            if (associatedEntity == null) return null;
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        private EntityIdentifier GetAssociatedResponseSchemaIdentifier(ConfigurableAiAssistant entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ResponseSchema", context)) return null;
            var associatedEntity = entity.ResponseSchema;
            if (associatedEntity == null) return null;
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

    }
}
