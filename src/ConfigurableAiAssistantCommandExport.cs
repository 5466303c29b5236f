using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// This class offers a method to export a object
    /// <see cref="ConfigurableAiAssistantCommand"/> to a XMI file.
    /// </summary>
    public class ConfigurableAiAssistantCommandExport : EntityExportBase<ConfigurableAiAssistantCommand, ExportContext>
    {

        #region Overriden Methods from EntityExportBase

        /// <summary>
        /// Writes the XMI value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiValueAttributes(
            ConfigurableAiAssistantCommand entity, XmlWriter writer, ExportContext context)
        {
            // Name and ContextMenuGroupName are written without a null check; WriteAttributeString
            // writes an empty value for null, so on import null and empty cannot be told apart.
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString(
                "IsTopLevelCommandInContextMenu", XmlConvert.ToString(entity.IsTopLevelCommandInContextMenu));
            writer.WriteAttributeString("ContextMenuGroupName", entity.ContextMenuGroupName);
            if (ExportProperty("Icon", context) && entity.Icon != null)
            {
                // Base64 keeps the binary icon inside an XML attribute; an icon of n bytes takes
                // 4*ceil(n/3) characters, for example 100 bytes become 136 characters.
                writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
            }
            // Omitted when null or excluded by the context, so an absent attribute means no
            // localizations.
            if (ExportProperty("Localizations", context) && entity.Localizations != null)
            {
                writer.WriteAttributeString("Localizations", entity.Localizations);
            }
            // XmlConvert gives invariant-culture numbers, so the file does not depend on the
            // exporting machine's locale.
            writer.WriteAttributeString("Weight", XmlConvert.ToString(entity.Weight));
        }

        /// <summary>
        /// Writes the XMI reference attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiReferenceAttributes(
            ConfigurableAiAssistantCommand entity, XmlWriter writer, ExportContext context)
        {
            // References are written as XMI ids from the target type's exporter, so the import can
            // resolve them to the entities it creates; MarkDependencies makes sure those targets
            // are exported too.
            writer.WriteAttributeString("ConfigurableAiAssistant", context.ConfigurableAiAssistantExportInstance.GetXmiId(entity.ConfigurableAiAssistant, context));
            writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
        }

        /// <summary>
        /// This method is called after all xmi attributes intended to be written have already been written.
        /// It can be used to write additional attributes but it is not specified, whether they will be
        /// imported at any point or at all. If attributes need to be imported, the Export and Import Classes
        /// have to be manipulated accordingly by overriding more methods. Keep in mind, that all attributes
        /// must be in the correct namespace prefix, which references the Entities.xsd. Add the attribute names
        /// to the corresponding getter in the corresponding Import class. Currently this method is used
        /// to add an "array" type attribute for collections.
        /// </summary>
        /// <param name="entity">Entity that has already been processed.</param>
        /// <param name="writer">Writer currently in use.</param>
        /// <param name="context">Context currently used.</param>
        public override void WriteFileStreamReferences(
            ConfigurableAiAssistantCommand entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the filestreams of a <see cref="ConfigurableAiAssistantCommand"/> object to the XMI file.
        /// If the property is set to a null value, no filestreams are written.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreams(
            ConfigurableAiAssistantCommand entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes those child elements of a entity that contain XmiValueAttributes, XmiReferenceAttributes or
        /// FileStreamReferences that need to be exported as well, but need the root entity to already exist.
        /// The writing of the Xmi attributes has to be added to the connected import class.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(
            ConfigurableAiAssistantCommand entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        /// <summary>
        /// Set all entity dependencies that need to be exported.
        /// Also mark children that depend on the entity being available.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void MarkDependencies(
            ConfigurableAiAssistantCommand entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The command is owned by a project, and the project is exported as its parent, so a
            // command is never written without it.
            EntityIdentifier parentProjectIdentifier = GetParentProjectIdentifier(entity, context);

            // Flags this entity as a child so it is written under the project's collection rather
            // than as a separate root.
            entityIdentifier.HasParent = true;
            // A null project gives a null identifier here, and dereferencing .Type then throws; a
            // command therefore has to have a project.
            context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
            // The property name has to match the name the project's import side expects for this
            // collection.
            AddMarkedChildEntity(parentProjectIdentifier, "ConfigurableAiAssistantCommands", entityIdentifier, context);

            // The assistant and stereotype are references, not owners, so they are only marked for
            // export and not added as children.
            EntityIdentifier associatedConfigurableAiAssistantIdentifier = GetAssociatedConfigurableAiAssistantIdentifier(
                entity, context);
            // As with the project, a null assistant makes the identifier null and this dereference
            // throws.
            context.GetExporterInstance(associatedConfigurableAiAssistantIdentifier.Type).MarkForExport(
                associatedConfigurableAiAssistantIdentifier, context);

            EntityIdentifier associatedStereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(
                entity, context);
            // A null stereotype also throws here.
            context.GetExporterInstance(associatedStereoTypeIdentifier.Type).MarkForExport(
                associatedStereoTypeIdentifier, context);
        }

        /// <summary>
        /// Marks the children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void MarkChildren(
            ConfigurableAiAssistantCommand entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Returns the identifier of the ConfigurableAiAssistantCommand entity's Uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>ConfigurableAiAssistantCommand' Uuid.</returns>
        public override string GetUuid(ConfigurableAiAssistantCommand entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the parent project identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private static EntityIdentifier GetParentProjectIdentifier(ConfigurableAiAssistantCommand entity, ExportContext context)
        {
            // Returns null when there is no project; the caller then cannot use the result.
            Project actualInstance = entity.Project;

            if (actualInstance != null)
            {
                // The runtime type is used, not the declared Project type, so the exporter chosen
                // for it matches the actual class.
                return new EntityIdentifier(actualInstance.GetType(), EntityManager.GetIdentifier(actualInstance, context));
            }

            return null;
        }

        /// <summary>
        /// Returns the identifier of the ConfigurableAiAssistantCommand's entity Ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        /// <returns>ConfigurableAiAssistantCommand' Ouid.</returns>
        public override string GetOuid(ConfigurableAiAssistantCommand entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets the associated by identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private EntityIdentifier GetAssociatedConfigurableAiAssistantIdentifier(ConfigurableAiAssistantCommand entity, ExportContext context)
        {
            ConfigurableAiAssistant actualInstance = entity.ConfigurableAiAssistant;

            if (actualInstance == null)
            {
                return null;
            }

            // The runtime type decides which exporter handles the assistant.
            return new EntityIdentifier(actualInstance.GetType(), EntityManager.GetIdentifier(actualInstance, context));
        }

        /// <summary>
        /// Returns the identifier of the ConfigurableAiAssistantCommand's entity Cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>ConfigurableAiAssistantCommand' Cuid.</returns>
        public override string GetCuid(ConfigurableAiAssistantCommand entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets the associated by identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(ConfigurableAiAssistantCommand entity, ExportContext context)
        {
            IStereoType actualInstance = entity.StereoType;

            if (actualInstance == null)
            {
                return null;
            }

            // IStereoType is an interface, so the concrete runtime type is needed to find an
            // exporter.
            return new EntityIdentifier(actualInstance.GetType(), EntityManager.GetIdentifier(actualInstance, context));
        }

        /// <summary>
        /// Returns the most recent ConfigurableAiAssistantCommandRevisionPointId for the given session for a revision export.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>Last revision id.</returns>
        public override long GetLastRevisionId(ConfigurableAiAssistantCommand entity, ExportContext context)
        {
            // Queries the revision history through the context's NHibernate session.
            ConfigurableAiAssistantCommandRevision revision = entity.GetLastRevision(context.NHibernateSession);

            // -1 means the command has no revision.
            return revision != null ? revision.ConfigurableAiAssistantCommandRevisionPointId : -1;
        }

        #endregion

    }
}
