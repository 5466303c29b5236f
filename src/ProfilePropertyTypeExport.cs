using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exports a ProfilePropertyType as an XMI element that is owned by its profile and refers to
    /// one property type. It writes no value attributes, file streams or child elements.
    /// </summary>
    public class ProfilePropertyTypeExport : EntityExportBase<ProfilePropertyType, ExportContext>
    {
        #region Overriden members

        /// <summary>
        /// Writes the attributes for the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">An <code>XmlWriter</code> object.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiValueAttributes(ProfilePropertyType entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the references for the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">An <code>XmlWriter</code> object.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiReferenceAttributes(ProfilePropertyType entity, XmlWriter writer,
                                                         ExportContext context)
        {
            // The property type is written as the "PropertyType" reference attribute. Its XMI id
            // comes from the property type exporter, so it matches the id of the element that
            // exporter writes.
            writer.WriteAttributeString("PropertyType", context.IPropertyTypeExportInstance.GetXmiId(entity.PropertyType, context));
        }

        /// <summary>
        /// Writes the file stream references for the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="writer">An <code>XmlWriter</code> object.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(ProfilePropertyType entity, EntityIdentifier entityIdentifier,
                                                       XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the FileStream (byte) data to the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">An <code>XmlWriter</code> object.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(ProfilePropertyType entity, EntityIdentifier entityIdentifier,
                                              XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the XMI elements.
        /// </summary>
        /// <param name="entity">The entity.<./param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">An <code>XmlWriter</code> object.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(ProfilePropertyType entity, EntityIdentifier entityIdentifier,
                                                    XmlWriter writer, ExportContext context)
        {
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
        public override void MarkDependencies(ProfilePropertyType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Marks the owning profile and records this entity in its "ProfilePropertyTypes"
            // collection, so it is exported nested under the profile. The identifier is used
            // without a null check, so a ProfilePropertyType without a Profile fails here.
            var parentProfileIdentifier = GetParentProfileIdentifier(entity, context);
            // Flags the identifier as having a parent, so the entity is not exported as a
            // standalone element.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentProfileIdentifier.Type).MarkForExport(parentProfileIdentifier, context);
            AddMarkedChildEntity(parentProfileIdentifier, "ProfilePropertyTypes", entityIdentifier, context);

            // The referenced property type is marked too, so the written "PropertyType" id
            // resolves to an element in the same file. A null PropertyType is skipped.
            var associatedPropertyTypeIdentifier = GetAssociatedPropertyTypeIdentifier(entity, context);
            if (associatedPropertyTypeIdentifier != null)
                context.GetExporterInstance(associatedPropertyTypeIdentifier.Type).MarkForExport(associatedPropertyTypeIdentifier, context);
        }

        /// <summary>
        /// Marks the children of the entity for export.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(ProfilePropertyType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        #region UUID handling

        /// <summary>
        /// Gets the UUID of the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The content of the XMI UUID.</returns>
        public override string GetUuid(ProfilePropertyType entity, ExportContext context)
        {
            // UUID, OUID and CUID are written as Guid strings.
            return entity.Uuid.ToString();
        }

        /// <summary>
        /// Gets the OUID of the XMI object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The content of the XMI OUID.</returns>
        public override string GetOuid(ProfilePropertyType entity, ExportContext context)
        {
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
        private static EntityIdentifier GetParentProfileIdentifier(ProfilePropertyType entity, ExportContext context)
        {
            var currentEntity = entity.Profile;
            // Returns null when no profile is set. MarkDependencies does not handle that case.
            return currentEntity != null ? new EntityIdentifier(currentEntity.GetType(), EntityManager.GetIdentifier(currentEntity, context)) : null;
        }

        #endregion

        #region Cuid handling

        /// <summary>
        /// Gets the content of the Cuid XMI attribute.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The content of the XMI Cuid.</returns>
        public override string GetCuid(ProfilePropertyType entity, ExportContext context)
        {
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
        public override long GetLastRevisionId(ProfilePropertyType entity, ExportContext context)
        {
            // Revisions are read through the current NHibernate session.
            var revision = entity.GetLastRevision(context.NHibernateSession);

            if (revision != null)
            {
                return revision.ProfilePropertyTypeRevisionPointId;
            }

            // -1 signals that the entity has no revision yet.
            return -1;
        }

        #endregion

        #endregion

        #region Properties handling

        /// <summary>
        /// Returns the identifier of the associated propertytype, if it exists.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The propertytype identifier or null</returns>
        private EntityIdentifier GetAssociatedPropertyTypeIdentifier(ProfilePropertyType entity, ExportContext context)
        {
            // Returns null when no property type is assigned.
            var associatedEntity = entity.PropertyType;
            return associatedEntity != null
                       ? new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context))
                       : null;
        }

        #endregion
    }
}
