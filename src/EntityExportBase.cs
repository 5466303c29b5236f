using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Export class for Artifact.
    /// </summary>
    public class ArtifactExport : EntityExportBase<Artifact, ExportContext>
    {
        /// <summary>
        /// Write xmi value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiValueAttributes(Artifact entity, XmlWriter writer, ExportContext context)
        {
            // Artifact's own base part is written first so that the inherited attributes come
            // before the Identifier attribute added by this class.
            context.IElementExportInstance.WriteXmiValueAttributes (entity, writer, context);
            // Identifier
            writer.WriteAttributeString("Identifier", entity.Identifier);
        }
        /// <summary>
        /// Write xmi reference attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiReferenceAttributes(Artifact entity, XmlWriter writer, ExportContext context)
        {
            // Artifact adds no reference attributes of its own, so all reference output comes from
            // the shared base export instance.
            context.IElementExportInstance.WriteXmiReferenceAttributes (entity, writer, context);
        }
        /// <summary>
        /// Write file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreamReferences(Artifact entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // The file stream references are delegated as a whole. This type declares no file
            // stream columns of its own.
            context.IElementExportInstance.WriteFileStreamReferences (entity, entityIdentifier, writer, context);
        }
        /// <summary>
        /// Write file streams.
        /// </summary>
        /// <param name="entity">The entity to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreams(Artifact entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams (entity, entityIdentifier, writer, context);
        }
        /// <summary>
        /// Write xmi element object elements.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiObjectElements(Artifact entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Nested child elements are produced entirely by the base export. This class
            // contributes no child collections.
            context.IElementExportInstance.WriteXmiObjectElements (entity, entityIdentifier, writer, context);
        }
        /// <summary>
        /// Marks dependencies.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void MarkDependencies(Artifact entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependency marking is delegated so that the same rules decide which related entities
            // are included, for this type and for its base.
            context.IElementExportInstance.MarkDependencies (entity, entityIdentifier, context);
        }
        /// <summary>
        /// Marks children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void MarkChildren(Artifact entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren (entity, entityIdentifier, context);
        }
        /// <summary>
        /// Gets the entity uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetUuid(Artifact entity, ExportContext context)
        {
            // All three identifiers (uuid, ouid, cuid) come from the base export, so an Artifact
            // is identified the same way as any other element.
            return context.IElementExportInstance.GetUuid (entity, context);
        }
        /// <summary>
        /// Gets the object instance uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetOuid(Artifact entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid (entity, context);
        }
        /// <summary>
        /// Gets the copy uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetCuid(Artifact entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid (entity, context);
        }
        /// <summary>
        /// Gets the lastRevisionId
        /// </summary>
        public override long GetLastRevisionId(Artifact entity, ExportContext context)
        {
            // The revision lookup runs through the current NHibernate session. It therefore sees
            // the state held in that session.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                // This returns the revision point id of the latest revision, not the revision's
                // own id.
                return lastRevision.ArtifactRevisionPointId;
            }
            // The value -1 means the entity has no revision yet, for example because it was never
            // synchronised. Callers must treat it as "no revision point".
            return -1;
        }
    }
    /// <summary>
    /// Export class for ArtifactRelationship.
    /// </summary>
    public class ArtifactRelationshipExport : EntityExportBase<ArtifactRelationship, ExportContext>
    {
        /// <summary>
        /// Write xmi value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiValueAttributes(ArtifactRelationship entity, XmlWriter writer, ExportContext context)
        {
            // The base relationship part is written first, then the Identifier attribute, in the
            // same order as the Artifact export.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes (entity, writer, context);
            // Identifier
            writer.WriteAttributeString("Identifier", entity.Identifier);
        }
        /// <summary>
        /// Write xmi reference attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiReferenceAttributes(ArtifactRelationship entity, XmlWriter writer, ExportContext context)
        {
            // The source and target references of the relationship are written only by the base
            // relationship export.
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes (entity, writer, context);
        }
        /// <summary>
        /// Write file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreamReferences(ArtifactRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences (entity, entityIdentifier, writer, context);
        }
        /// <summary>
        /// Write file streams.
        /// </summary>
        /// <param name="entity">The entity to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreams(ArtifactRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams (entity, entityIdentifier, writer, context);
        }
        /// <summary>
        /// Write xmi element object elements.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiObjectElements(ArtifactRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements (entity, entityIdentifier, writer, context);
        }
        /// <summary>
        /// Marks dependencies.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void MarkDependencies(ArtifactRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependency marking goes through the base relationship export, which decides which
            // related entities are marked.
            context.IDependsRelationshipExportInstance.MarkDependencies (entity, entityIdentifier, context);
        }
        /// <summary>
        /// Marks children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void MarkChildren(ArtifactRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren (entity, entityIdentifier, context);
        }
        /// <summary>
        /// Gets the entity uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetUuid(ArtifactRelationship entity, ExportContext context)
        {
            // The identifiers are taken from the base relationship export and are not stored
            // separately by this type.
            return context.IDependsRelationshipExportInstance.GetUuid (entity, context);
        }
        /// <summary>
        /// Gets the object instance uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetOuid(ArtifactRelationship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid (entity, context);
        }
        /// <summary>
        /// Gets the copy uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetCuid(ArtifactRelationship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid (entity, context);
        }
        /// <summary>
        /// Gets the lastRevisionId
        /// </summary>
        public override long GetLastRevisionId(ArtifactRelationship entity, ExportContext context)
        {
            // The same lookup pattern as for Artifact, but it reads the ArtifactRelationship
            // revision point column.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.ArtifactRelationshipRevisionPointId;
            }
            // The value -1 marks a relationship that has no revision.
            return -1;
        }
    }
}
