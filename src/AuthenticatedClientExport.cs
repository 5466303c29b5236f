/*
 * Writes an AuthenticatedClient to XMI as three value attributes with no references, file streams
 * or child elements. During dependency marking it also marks the client's owning database user for
 * export and records the client under that user's "AuthenticatedClients" collection. It has no
 * uuid, ouid or cuid, so those getters return null.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
    {
    /// <summary>
    /// AuthenticatedClientExport class.
    /// </summary>
    public class AuthenticatedClientExport : EntityExportBase<AuthenticatedClient, ExportContext>
        {
        /// <summary>
        /// Writes value attributes of an AuthenticatedClient
        /// </summary>
        public override void WriteXmiValueAttributes(AuthenticatedClient entity, XmlWriter writer, ExportContext context)
            {
            // Name and AuthenticationToken are written unchanged, while AuthenticationCode passes
            // through XmlConvert.ToString so it takes XML's culture-independent text form.
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("AuthenticationCode", XmlConvert.ToString(entity.AuthenticationCode));
            writer.WriteAttributeString("AuthenticationToken", entity.AuthenticationToken);
            }

        /// <summary>
        /// Writes nothing, because the client's only link (its database user) goes out as a
        /// parent-child relation from MarkDependencies, not as a reference attribute.
        /// </summary>
        public override void WriteXmiReferenceAttributes(AuthenticatedClient entity, XmlWriter writer, ExportContext context)
            {
            }

        /// <summary>
        /// Writes file stream references of an AuthenticatedClient.
        /// </summary>
        public override void WriteFileStreamReferences(AuthenticatedClient entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
            {
            }

        /// <summary>
        /// Writes file streams of an AuthenticatedClient
        /// </summary>
        public override void WriteFileStreams(AuthenticatedClient entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
            {
            }

        /// <summary>
        /// Writes xmi child elements of an AuthenticatedClient.
        /// </summary>
        public override void WriteXmiObjectElements(AuthenticatedClient entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
            {
            }

        /// <summary>
        /// Marks required dependencies for an AuthenticatedClient. Ensures all required entities are marked.
        /// </summary>
        public override void MarkDependencies(AuthenticatedClient entity, EntityIdentifier entityIdentifier, ExportContext context)
            {
            // The parent identifier comes from entity.DatabaseUser and is null when the client has
            // no user, which the next steps do not check for.
            EntityIdentifier parentDatabaseUserIdentifier = GetParentDatabaseUserIdentifier(entity, context);
            // Flagging HasParent tells the export that this client appears nested under its parent
            // rather than as a standalone element.
            entityIdentifier.HasParent = true;
            // The exporter is looked up by the parent's runtime type, so whichever exporter
            // handles that concrete user class does the marking.
            context.GetExporterInstance(parentDatabaseUserIdentifier.Type).MarkForExport(parentDatabaseUserIdentifier, context);
            // Registers this client as a child of the user in "AuthenticatedClients", linking the
            // two in the export's marked-entity records.
            AddMarkedChildEntity(parentDatabaseUserIdentifier, "AuthenticatedClients", entityIdentifier, context);
            }

        /// <summary>
        /// Marks children that the entity owns.
        /// </summary>
        public override void MarkChildren(AuthenticatedClient entity, EntityIdentifier entityIdentifier, ExportContext context)
            {
            }

        public override string GetUuid(AuthenticatedClient entity, ExportContext context)
            {
            return null;
            }

        /// <summary>
        /// Builds an EntityIdentifier from the user's runtime type and the id EntityManager
        /// reports, or returns null when no user is set.
        /// </summary>
        private static EntityIdentifier GetParentDatabaseUserIdentifier(AuthenticatedClient entity, ExportContext context)
            {
            var element = entity.DatabaseUser;
            if (element != null)
                {
                return new EntityIdentifier(element.GetType(), EntityManager.GetIdentifier(element, context));
                }

            return null;
            }

        public override string GetOuid(AuthenticatedClient entity, ExportContext context)
            {
            return null;
            }

        public override string GetCuid(AuthenticatedClient entity, ExportContext context)
            {
            return null;
            }
        }
    }
