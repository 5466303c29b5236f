using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Export of the <see cref="RemoteProject"/> entity.
    /// </summary>
    public class RemoteProjectExport : EntityExportBase<RemoteProject, ExportContext>
    {
        /// <summary>
        /// Writes all value attributes of the Xmi element.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> to which you want to write.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiValueAttributes(RemoteProject entity, XmlWriter writer, ExportContext context)
        {
            // Name is written as an XML attribute with no conversion.
            writer.WriteAttributeString("Name", entity.Name);
            // XmlConvert gives a culture-independent text form of the uuid, so the import can
            // parse it the same way on any machine.
            writer.WriteAttributeString("RemoteProjectUuid", XmlConvert.ToString(entity.RemoteProjectUuid));
        }

        /// <summary>
        /// Writes all reference attributes of the Xmi element
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> to which you want to write.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiReferenceAttributes(RemoteProject entity, XmlWriter writer, ExportContext context)
        {
            // Only the xmi id of the service authentication is written, not its content. The
            // authentication element itself is exported separately because MarkDependencies marks
            // it.
            writer.WriteAttributeString("ServiceAuthentication", context.RemoteServiceEndpointAuthenticationExportInstance.GetXmiId(entity.ServiceAuthentication, context));
        }

        /// <summary>
        /// Writes all references entities within file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> to which you want to write.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(RemoteProject entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> to which you want to write.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(RemoteProject entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all Xmi object elements (children and owned collections).
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> to which you want to write.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(RemoteProject entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Marks all dependencies for export (e.g. all referenced entities.)
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(RemoteProject entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Mark exported dependencies of the given entity:
            var parentIdentifier = GetParentProjectIdentifier(entity, context);
            // Flags the remote project as owned by a parent, so it is written inside its project
            // and not as a top-level element.
            entityIdentifier.HasParent = true;
            // The parent project is marked for export first. The child can only be placed under a
            // parent that is itself part of the export.
            var parentProjectExporter = context.GetExporterInstance(parentIdentifier.Type);
            parentProjectExporter.MarkForExport(parentIdentifier, context);
            // Registers this entity under the project's RemoteProjectReferences collection, which
            // is the property it is nested in on export.
            AddMarkedChildEntity(parentIdentifier, nameof(Project.RemoteProjectReferences), entityIdentifier, context);
            // The referenced service authentication is marked as well, so the xmi id written by
            // WriteXmiReferenceAttributes resolves to an element in the same file.
            var parentRemoteServiceAuthenticationIdentifier = GetAssociatedServiceAuthenticationIdentifier(entity, context);
            if (parentRemoteServiceAuthenticationIdentifier == null)
                return;
            var parentRemoteServiceAuthenticationExporter = context.GetExporterInstance(parentRemoteServiceAuthenticationIdentifier.Type);
            parentRemoteServiceAuthenticationExporter.MarkForExport(parentRemoteServiceAuthenticationIdentifier, context);
        }

        /// <summary>
        /// Marks all children (e.g. all non-referenced entites) for export.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(RemoteProject entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Gets the uuid (universal unique) id of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns the uuid of the entity.</returns>
        public override string GetUuid(RemoteProject entity, ExportContext context)
        {
            // The ids are written with XmlConvert so their text form does not depend on culture.
            // This matches the uuid attribute format.
            return XmlConvert.ToString(entity.Uuid);
        }

        private static EntityIdentifier GetParentProjectIdentifier(RemoteProject entity, ExportContext context)
        {
            var project = entity.Project;
            if (project != null)
            {
                // The identifier is built from the runtime type of the project, so the exporter
                // chosen for that type handles it.
                return new EntityIdentifier(project.GetType(), EntityManager.GetIdentifier(project, context));
            }

            // Returns null when the remote project has no project.
            return null;
        }

        /// <summary>
        /// Gets the ouid (original unique) id of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns the ouid of the entity.</returns>
        public override string GetOuid(RemoteProject entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        private EntityIdentifier GetAssociatedServiceAuthenticationIdentifier(RemoteProject entity, ExportContext context)
        {
            var parentRemoteServiceAuthentication = entity.ServiceAuthentication;
            if (parentRemoteServiceAuthentication != null)
                return new EntityIdentifier(parentRemoteServiceAuthentication.GetType(), EntityManager.GetIdentifier(parentRemoteServiceAuthentication, context));

            // Returns null when no service authentication is set.
            return null;
        }

        /// <summary>
        /// Gets the cuid (common unique) id of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns the cuid of the entity.</returns>
        public override string GetCuid(RemoteProject entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets the revision id of the last revision of the entity
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns the revision id of the last revision of the entity</returns>
        public override long GetLastRevisionId(RemoteProject entity, ExportContext context)
        {
            // The revision point id comes from the entity's last revision in the current session.
            RemoteProjectRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.RemoteProjectRevisionPointId;

            // -1 stands for an entity with no revision history.
            return -1;
        }
    }
}
