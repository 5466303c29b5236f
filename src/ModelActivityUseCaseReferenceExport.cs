namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Exports a ModelActivityUseCaseReference as an XMI element whose only reference attribute is
    /// its use case. The reference has no value attributes, file streams or child elements, so
    /// those overrides write nothing.
    /// </summary>
    public class ModelActivityUseCaseReferenceExport : EntityExportBase<ModelActivityUseCaseReference, ExportContext> {
        #region Overriden members

        /// <summary>
        /// Writes the attributes for the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">An <code>XmlWriter</code> object.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiValueAttributes(ModelActivityUseCaseReference entity, XmlWriter writer,
                                                     ExportContext context) {
            return;
        }

        /// <summary>
        /// Writes the references for the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">An <code>XmlWriter</code> object.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiReferenceAttributes(ModelActivityUseCaseReference entity, XmlWriter writer,
                                                         ExportContext context) {
            // The use case is written as a reference attribute, and UseCaseImport reads it back
            // under the same "UseCase" key. The XMI id is taken from the use case exporter, so it
            // matches the id that exporter writes for the referenced element.
            writer.WriteAttributeString("UseCase", context.IUseCaseExportInstance.GetXmiId(entity.UseCase, context));
        }

        /// <summary>
        /// Writes the file stream references for the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="writer">An <code>XmlWriter</code> object.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(ModelActivityUseCaseReference entity,
                                                       EntityIdentifier entityIdentifier, XmlWriter writer,
                                                       ExportContext context) {
            return;
        }

        /// <summary>
        /// Writes the FileStream (byte) data to the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">An <code>XmlWriter</code> object.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(ModelActivityUseCaseReference entity, EntityIdentifier entityIdentifier,
                                              XmlWriter writer, ExportContext context) {
            return;
        }

        /// <summary>
        /// Writes the XMI elements.
        /// </summary>
        /// <param name="entity">The entity.<./param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">An <code>XmlWriter</code> object.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(ModelActivityUseCaseReference entity,
                                                    EntityIdentifier entityIdentifier, XmlWriter writer,
                                                    ExportContext context) {
            return;
        }

        /// <summary>
        /// Marks dependencies of the entity for export.
        /// </summary>
        /// <remarks>
        /// All the entities that are referenced in the receiving entity but can remain nonexistant at import (unlike a required reference)
        /// are marked in this method. Typically, these are the references created from a script attribute which cannot be resolved within the script content.
        /// See <see cref="MarkScriptDependencies"/>.
        /// </remarks>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(ModelActivityUseCaseReference entity, EntityIdentifier entityIdentifier,
                                              ExportContext context) {
            // The parent activity is marked first and this reference is recorded under its
            // "UseCaseReferences" collection. This lets the import re-attach it through SetParent
            // with that same property name. The result is used without a null check, so a
            // reference without a ModelActivity fails here.
            var parentModelActivityIdentifier = GetParentModelActivityIdentifier(entity, context);
            // Flags the identifier as owned, so the reference is exported inside its parent
            // activity and not as a standalone element.
            entityIdentifier.HasParent      = true;
            context.GetExporterInstance(parentModelActivityIdentifier.Type)
                   .MarkForExport(parentModelActivityIdentifier, context);
            AddMarkedChildEntity(parentModelActivityIdentifier, "UseCaseReferences", entityIdentifier, context);

            // The use case is marked as well because it is written as a required reference. If it
            // were left unmarked, the exported UseCase id would point to an element missing from
            // the file. As with the parent, a null UseCase is not guarded.
            var associatedUseCaseIdentifier = GetAssociatedUseCaseIdentifier(entity, context);
            context.GetExporterInstance(associatedUseCaseIdentifier.Type)
                   .MarkForExport(associatedUseCaseIdentifier, context);
        }

        /// <summary>
        /// Marks the children of the entity for export.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(ModelActivityUseCaseReference entity, EntityIdentifier entityIdentifier,
                                          ExportContext context) {
            return;
        }

        #region UUID handling

        /// <summary>
        /// Gets the UUID of the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The content of the XMI UUID.</returns>
        public override string GetUuid(ModelActivityUseCaseReference entity, ExportContext context) {
            // UUID, OUID and CUID are emitted as Guid strings, which the import parses back with
            // XmlConvert.ToGuid.
            return entity.Uuid.ToString();
        }

        /// <summary>
        /// Gets the OUID of the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The content of the XMI OUID.</returns>
        public override string GetOuid(ModelActivityUseCaseReference entity, ExportContext context) {
            return entity.Ouid.ToString();
        }

        #endregion

        #region Parent identification

        /// <summary>
        /// Gets the identifier that points to the parent of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The identifier that points to the parent of the entity.</returns>
        private static EntityIdentifier GetParentModelActivityIdentifier(ModelActivityUseCaseReference entity,
                                                                         ExportContext context) {
            // Returns null when there is no parent activity. MarkDependencies dereferences the
            // result directly, so a parent is effectively required there.
            var currentEntity = entity.ModelActivity;
            return currentEntity != null
                ? new EntityIdentifier(currentEntity.GetType(), EntityManager.GetIdentifier(currentEntity, context))
                : null;
        }

        #endregion

        #region Cuid handling

        /// <summary>
        /// Gets the content of the Cuid XMI attribute.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The content of the XMI Cuid.</returns>
        public override string GetCuid(ModelActivityUseCaseReference entity, ExportContext context) {
            return entity.Cuid.ToString();
        }

        #endregion

        #region Revision handling

        /// <summary>
        /// Gets the id of the last revision of the entity.
        /// </summary>
        /// <param name="entity"> The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The id of the last revision of the entity.</returns>
        public override long GetLastRevisionId(ModelActivityUseCaseReference entity, ExportContext context) {
            // Revisions are read through the current NHibernate session.
            var revision = entity.GetLastRevision(context.NHibernateSession);

            if (revision != null) {
                return revision.ModelActivityUseCaseReferenceRevisionPointId;
            }

            // -1 signals that the entity has no revision yet.
            return -1;
        }

        #endregion

        #endregion

        #region Properties handling

        /// <summary>
        /// Returns the identifier of the associated use case, if it exists.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The use case identifier or null</returns>
        private EntityIdentifier GetAssociatedUseCaseIdentifier(ModelActivityUseCaseReference entity,
                                                                ExportContext context) {
            // Returns null when no use case is assigned.
            var associatedEntity = entity.UseCase;
            return associatedEntity != null
                ? new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context))
                : null;
        }

        #endregion
    }
}
