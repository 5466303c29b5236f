namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Used to define the way for XMI exporting an entity of type ProfileViewType.
    /// </summary>
    public class ProfileViewTypeExport : EntityExportBase<ProfileViewType, ExportContext>
    {
        /// <summary>
        /// Writes all XMI-value attributes as specified for the ProfileViewType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiValueAttributes(ProfileViewType entity, XmlWriter writer, ExportContext context)
        {
            // Written with XmlConvert so the GUID text is culture-independent.
            writer.WriteAttributeString("ViewUuid", XmlConvert.ToString(entity.ViewUuid));
        }

        /// <summary>
        /// Writes all XMI-reference attributes as specified for the ProfileViewType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiReferenceAttributes(ProfileViewType entity, XmlWriter writer, ExportContext context)
        {

        }

        /// <summary>
        /// Writes all XMI file stream references as specified for the ProfileViewType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteFileStreamReferences(ProfileViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all file stream values as specified for the ProfileViewType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteFileStreams(ProfileViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all XMI-object elements as specified for the ProfileViewType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiObjectElements(ProfileViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        /// <summary>
        /// Marking all dependencies, which are required for an entity of type ProfileViewType.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">The entity identifier of the current instance.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void MarkDependencies(ProfileViewType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The owning profile component is treated as required; a null parent makes the next
            // lines throw.
            var parentProfileComponentIdentifier = GetParentProfileComponentIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentProfileComponentIdentifier.Type).MarkForExport(parentProfileComponentIdentifier, context);
            // Registers this view under the component's "ProfileViewTypes" slot so it is written
            // nested there.
            AddMarkedChildEntity(parentProfileComponentIdentifier, "ProfileViewTypes", entityIdentifier, context);
        }

        /// <summary>
        /// Marking all child entities, which will be exported with.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">The entity identifier of the current instance.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void MarkChildren(ProfileViewType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {

        }

        /// <summary>
        /// Retrieves the UUID of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>UUID of given instance or null, if the class does not contain a UUID attribute.</returns>
        public override string GetUuid(ProfileViewType entity, ExportContext context)
        {
            // Unlike the other view exporters here, this type carries Uuid, Ouid and Cuid, all
            // rendered with XmlConvert.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Retrieves the Ouid of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>Ouid of given instance or null, if the class does not contain a Ouid attribute.</returns>
        public override string GetOuid(ProfileViewType entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets the parent instance of a given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>An instance of type ObjectIdentifier, which contains the parent type and a unique identification value. Null, if the given instance has no parent.</returns>
        private static EntityIdentifier GetParentProfileComponentIdentifier(ProfileViewType entity, ExportContext context)
        {
            var parentProfileComponent = entity.ProfileComponent;
            if (parentProfileComponent != null)
            {
                var identifierValue = EntityManager.GetIdentifier(parentProfileComponent, context);
                return new EntityIdentifier(parentProfileComponent.GetType(), identifierValue);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the Cuid of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>Cuid of given instance or null, if the class does not contain a Cuid attribute.</returns>
        public override string GetCuid(ProfileViewType entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Retrieves the latest revision id of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>Latest revision id of given instance or -1 otherwise.</returns>
        public override long GetLastRevisionId(ProfileViewType entity, ExportContext context)
        {
            // The latest revision is read through the export's NHibernate session, so that session
            // must still be open at this point.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.ProfileViewTypeRevisionPointId;
            }

            // -1 signals that the entity has no revision yet.
            return -1;
        }
    }
}
