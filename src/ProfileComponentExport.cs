/*
 * Serializes a ProfileComponent into XMI-style XML, writing two values as attributes and five
 * profile collections as nested child elements through their own exporters. As in ComponentExport,
 * MarkChildren records each exported child in the ExportContext under a role name, and
 * WriteXmiObjectElements later replays those records in a fixed order. Unlike Component, a
 * ProfileComponent links to its owning Profile. MarkDependencies flags the identifier as having a
 * parent, marks the parent for export and records this entity under the parent's ProfileComponents
 * role. The exporter also supplies UUID, OUID and CUID strings, and a last revision id read
 * through the context's NHibernate session.
 */
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProfileComponentExport : EntityExportBase<ProfileComponent, ExportContext>
    {
        /// <summary>
        /// Only IsActive and ComponentUuid are written; both pass through XmlConvert for
        /// culture-independent text.
        /// </summary>
        public override void WriteXmiValueAttributes(ProfileComponent entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("IsActive", XmlConvert.ToString(entity.IsActive));
            writer.WriteAttributeString("ComponentUuid", XmlConvert.ToString(entity.ComponentUuid));
        }

        public override void WriteXmiReferenceAttributes(ProfileComponent entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreamReferences(ProfileComponent entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(ProfileComponent entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the roles in the order ProfileViewTypes, ProfileViewAttributes,
        /// ProfileCommandTypes, ProfileViewTypeExtensions, ProfileViewTypeCompositions. The
        /// children come from the records MarkChildren left in the context, so each role string
        /// here must match the literal used there.
        /// </summary>
        public override void WriteXmiObjectElements(ProfileComponent entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileViewTypes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ProfileViewTypes", writer, context);
            }

            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileViewAttributes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ProfileViewAttributes", writer, context);
            }

            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileCommandTypes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ProfileCommandTypes", writer, context);
            }

            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileViewTypeExtensions", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ProfileViewTypeExtensions", writer, context);
            }

            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileViewTypeCompositions", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ProfileViewTypeCompositions", writer, context);
            }
        }

        /// <summary>
        /// Links upward rather than downward: the parent is marked with MarkForExport, not
        /// MarkForExportWithChildren, so this call does not ask for the Profile's other children.
        /// This entity is then registered as a child of the parent under the ProfileComponents
        /// role.
        /// </summary>
        public override void MarkDependencies(ProfileComponent entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            var parentEntityIdentifier = GetParentProfileIdentifier(entity, context);
            // HasParent is set on the identifier object that was passed in, so any other holder of
            // the same EntityIdentifier instance sees the flag.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
            AddMarkedChildEntity(parentEntityIdentifier, "ProfileComponents", entityIdentifier, context);
        }

        /// <summary>
        /// Each of the five collections is handled the same way. Identifiers from its filtering
        /// helper are marked through MarkForExportWithChildren, then recorded under the matching
        /// role name for WriteXmiObjectElements.
        /// </summary>
        public override void MarkChildren(ProfileComponent entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // One-to-many association with relation 1 => *
            foreach (var childEntityIdentifier in GetChildProfileViewTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ProfileViewTypes", childEntityIdentifier, context);
            }

            // One-to-many association with relation 1 => *
            foreach (var childEntityIdentifier in GetChildProfileViewAttributesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ProfileViewAttributes", childEntityIdentifier, context);
            }

            // One-to-many association with relation 1 => *
            foreach (var childEntityIdentifier in GetChildProfileCommandTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ProfileCommandTypes", childEntityIdentifier, context);
            }

            // One-to-many association with relation 1 => *
            foreach (var childEntityIdentifier in GetChildProfileViewTypeExtensionsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ProfileViewTypeExtensions", childEntityIdentifier, context);
            }

            // One-to-many association with relation 1 => *
            foreach (var childEntityIdentifier in GetChildProfileViewTypeCompositionsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ProfileViewTypeCompositions", childEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Converts the stored Uuid with XmlConvert; GetOuid and GetCuid do the same for Ouid and
        /// Cuid.
        /// </summary>
        public override string GetUuid(ProfileComponent entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns an empty sequence when ExportChildEntities rejects the ProfileViewTypes role.
        /// Otherwise it drops children whose Id is ignored under
        /// "ProfileComponent.ProfileViewTypes" and builds identifiers from each child's runtime
        /// type and its EntityManager identifier. ToList fixes the result at call time. The other
        /// four child-identifier helpers follow the same pattern with their own collection and key.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildProfileViewTypesIdentifiers(ProfileComponent entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ProfileViewTypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            return
                (from childEntityInstance
                in entity.ProfileViewTypes
                where
                true
                where
                    !context.IgnoreChildByExport("ProfileComponent.ProfileViewTypes", childEntityInstance.Id)
                let identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context))
                select identifier).ToList();
        }

        /// <summary>
        /// Gets the OUID of an entity.
        /// </summary>
        /// <param name="entity">The instance to get the OUID from.</param>
        /// <returns>The OUID of the given <paramref name="entity"/>.</returns>
        public override string GetOuid(ProfileComponent entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets the CUID of an entity.
        /// </summary>
        /// <param name="entity">The instance to get the CUID from.</param>
        /// <returns>The CUID of the given <paramref name="entity"/>.</returns>
        public override string GetCuid(ProfileComponent entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// The ignore key is the entity type name and the property name joined by a dot, here
        /// "ProfileComponent.ProfileViewAttributes".
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildProfileViewAttributesIdentifiers(ProfileComponent entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ProfileViewAttributes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            return
                (from childEntityInstance
                in entity.ProfileViewAttributes
                where
                true
                where
                    !context.IgnoreChildByExport("ProfileComponent.ProfileViewAttributes", childEntityInstance.Id)
                let identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context))
                select identifier).ToList();
        }

        /// <summary>
        /// Looks up the latest revision through the context's NHibernate session and returns its
        /// ProfileComponentRevisionPointId. For example, a last revision with point id 42 yields
        /// 42.
        /// </summary>
        public override long GetLastRevisionId(ProfileComponent entity, ExportContext context)
        {
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.ProfileComponentRevisionPointId;
            }
            // No revision was found, so -1 is returned.
            return -1;
        }

        /// <summary>
        /// Same pattern as GetChildProfileViewTypesIdentifiers, with the ignore key
        /// "ProfileComponent.ProfileCommandTypes".
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildProfileCommandTypesIdentifiers(ProfileComponent entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ProfileCommandTypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            return
                (from childEntityInstance
                in entity.ProfileCommandTypes
                where
                true
                where
                    !context.IgnoreChildByExport("ProfileComponent.ProfileCommandTypes", childEntityInstance.Id)
                let identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context))
                select identifier).ToList();
        }

        /// <summary>
        /// Same pattern, over ProfileViewTypeExtensions with the key
        /// "ProfileComponent.ProfileViewTypeExtensions".
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildProfileViewTypeExtensionsIdentifiers(ProfileComponent entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ProfileViewTypeExtensions", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            return
                (from childEntityInstance
                in entity.ProfileViewTypeExtensions
                where
                true
                where
                    !context.IgnoreChildByExport("ProfileComponent.ProfileViewTypeExtensions", childEntityInstance.Id)
                let identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context))
                select identifier).ToList();
        }

        /// <summary>
        /// Same pattern, over ProfileViewTypeCompositions with the key
        /// "ProfileComponent.ProfileViewTypeCompositions".
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildProfileViewTypeCompositionsIdentifiers(ProfileComponent entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ProfileViewTypeCompositions", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            return
                (from childEntityInstance
                in entity.ProfileViewTypeCompositions
                where
                true
                where
                    !context.IgnoreChildByExport("ProfileComponent.ProfileViewTypeCompositions", childEntityInstance.Id)
                let identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context))
                select identifier).ToList();
        }

        /// <summary>
        /// Builds an identifier for the owning Profile from its runtime type and its EntityManager
        /// identifier, and returns null when Profile is null.
        /// </summary>
        private static EntityIdentifier GetParentProfileIdentifier(ProfileComponent entity, ExportContext context)
        {
            var parentEntity = entity.Profile;
            if (parentEntity != null)
            {
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }

            return null;
        }
    }
}
