namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Linq;
    using System.Xml;
    using EntityRevisions;
    using NHibernate;
    using Entities;
    using ExportImportBaseComponent.XmiExportImport;


    /// <summary>
    /// Exporter for UseCaseStory. Everything is written by the shared element exporter except the
    /// Note attribute, which is added after its attributes.
    /// </summary>
    public class UseCaseStoryExport : EntityExportBase<UseCaseStory, ExportContext>
    {
        /// <summary>
        /// Writes the Xmi Attributes of a Project.
        /// </summary>
        /// <param name="entity">The project to write the attributes of.</param>
        /// <param name="writer">The XmlWriter to write the attributes to.</param>
        /// <param name="context">The Export Context.</param>
        public override void WriteXmiValueAttributes(UseCaseStory entity, XmlWriter writer, ExportContext context)
        {
            // Shared element attributes are written first, so Note always follows them on the
            // element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Note is written only when the export configuration selects it.
            if (ExportProperty("Note", context))
            {
                // A null Note leaves the attribute out entirely rather than writing an empty
                // value.
                if (entity.Note != null)
                {
                    writer.WriteAttributeString("Note", entity.Note);
                }
            }

        }

        /// <summary>
        /// Writes the Xmi reference attributes of a project.
        /// </summary>
        /// <param name="entity">The entity to write the attributes of.</param>
        /// <param name="writer">The XmlWriter to write the attributes to.</param>
        /// <param name="context">The importcontext.</param>
        public override void WriteXmiReferenceAttributes(UseCaseStory entity, XmlWriter writer, ExportContext context)
        {
            // This type has no references of its own, so only the shared element references are
            // written.
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

        }

        /// <summary>
        /// Writes the filestream references of an entity.
        /// </summary>
        /// <param name="entity">The entity to write the filestream references of.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="writer">The XmlWriter to write the references to.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(UseCaseStory entity, EntityIdentifier entityIdentifier, XmlWriter writer,
                    ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer,
                        context);
        }

        /// <summary>
        /// Writes all filestreams of an entity.
        /// </summary>
        /// <param name="entity">The entity to obtain a filestream from.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="writer">The XmlWriter to write the fileStreams to.</param>
        /// <param name="context">The ExportContext to obtain the filestream and store further information into.</param>
        public override void WriteFileStreams(UseCaseStory entity, EntityIdentifier entityIdentifier, XmlWriter writer,
                    ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer,
                        context);
        }

        /// <summary>
        /// Writes the Xmi child elements of an entity.
        /// </summary>
        /// <param name="entity">The entity to write the children of.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="writer">The XmlWriter to write the attributes to.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(UseCaseStory entity,
                EntityIdentifier entityIdentifier,
                XmlWriter writer,
                ExportContext context)
        {
            // Child elements come only from the shared element exporter.
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

        }

        /// <summary>
        /// Marks all dependend entities of the entity.
        /// </summary>
        /// <param name="entity">The entity to mark its' dependencies.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(UseCaseStory entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependencies are marked by the shared element exporter, so only entities it reaches
            // are pulled into the export.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

        }

        /// <summary>
        /// Marks all children of the entity.
        /// </summary>
        /// <param name="entity">The entity to mark its' dependencies.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(UseCaseStory entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Only children known to the shared element exporter are marked.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

        }



        /// <summary>
        /// Gets the Uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get the uuid of.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The uuid of the entity.</returns>
        public override string GetUuid(UseCaseStory entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the Team Uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get the uuid of.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The team uuid of the entity.</returns>
        public override string GetOuid(UseCaseStory entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the Client Uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get the uuid of.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The team uuid of the entity.</returns>
        public override string GetCuid(UseCaseStory entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets either the actual last revision id (if the entity already exists in this project)
        /// The favored revision id from the export configuration (target project does not exist) 
        /// or -1 if the entity is newly created in the project.
        /// </summary>
        /// <param name="entity">The entity to get the last revision id of.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Either an export dump provided revision id or -1 if none exists.</returns>
        public override long GetLastRevisionId(UseCaseStory entity, ExportContext context)
        {
            // The last revision in the current session decides the value. There is no fallback to
            // a configured revision here.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.UseCaseStoryRevisionPointId;
            
            // -1 marks an entity with no revision yet, meaning it is new in this project.
            return -1;
        }

    }
}
