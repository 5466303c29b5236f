/*
 * Writes a ViewGroupUserRelationship as an XMI element that carries its IsHidden value and a
 * ViewGroup reference given as the XMI id from the view group exporter, with no file streams,
 * object elements or children. MarkDependencies marks the related User and ProjectUser for export
 * as parents and lists this relationship under each one's "ViewGroupUserRelationships" collection,
 * while the ViewGroup is marked only as a dependency. The identifier helpers build
 * EntityIdentifier values from the related entity's runtime type and EntityManager's identifier.
 * The Uuid, Ouid and Cuid are written with XmlConvert, and the last revision id is read through
 * the NHibernate session.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Class to export entity element into an XmiWriter.
    /// </summary>
    public class ViewGroupUserRelationshipExport : EntityExportBase<Entities.ViewGroupUserRelationship, ExportContext>
    {
        /// <inheritdoc />
        public override void WriteXmiValueAttributes(Entities.ViewGroupUserRelationship entity, XmlWriter writer, ExportContext context)
        {
            // XmlConvert.ToString of a bool writes the lowercase forms "true" or "false".
            writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
        }

        /// <inheritdoc />
        public override void WriteXmiReferenceAttributes(Entities.ViewGroupUserRelationship entity, XmlWriter writer, ExportContext context)
        {
            // The attribute holds the id that the view group exporter assigns in the XMI output,
            // not the entity object or its database key.
            writer.WriteAttributeString("ViewGroup", context.ViewGroupExportInstance.GetXmiId(entity.ViewGroup, context));
        }

        /// <inheritdoc />
        public override void WriteFileStreamReferences(
            Entities.ViewGroupUserRelationship entity,
            EntityIdentifier entityIdentifier,
            XmlWriter writer,
            ExportContext context)
        {
        }

        /// <inheritdoc />
        public override void WriteFileStreams(Entities.ViewGroupUserRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc />
        public override void WriteXmiObjectElements(
            Entities.ViewGroupUserRelationship entity,
            EntityIdentifier entityIdentifier,
            XmlWriter writer,
            ExportContext context)
        {
        }

        /// <inheritdoc />
        public override void MarkDependencies(Entities.ViewGroupUserRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Both a User and a ProjectUser may be set. Each one that is present is marked for
            // export and gets this relationship as a child, so an entity with both is registered
            // under two parents; HasParent becomes true if either exists.
            var parentUserIdentifier = GetParentUserIdentifier(entity, context);
            if (parentUserIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentUserIdentifier.Type).MarkForExport(parentUserIdentifier, context);
                this.AddMarkedChildEntity(parentUserIdentifier, "ViewGroupUserRelationships", entityIdentifier, context);
            }
            var parentProjectUserIdentifier = GetParentProjectUserIdentifier(entity, context);
            if (parentProjectUserIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentProjectUserIdentifier.Type).MarkForExport(parentProjectUserIdentifier, context);
                this.AddMarkedChildEntity(parentProjectUserIdentifier, "ViewGroupUserRelationships", entityIdentifier, context);
            }
            // The ViewGroup is exported alongside the relationship, but HasParent is not changed
            // and no child entry is added for it, because it is only referenced.
            var viewGroupIdentifier = this.GetAssociatedViewGroupIdentifier(entity, context);
            // The helper returns null when ViewGroup is null, and then nothing is marked.
            if (viewGroupIdentifier != null)
            {
                context.GetExporterInstance(viewGroupIdentifier.Type).MarkForExport(viewGroupIdentifier, context);
            }
        }

        /// <inheritdoc />
        public override void MarkChildren(Entities.ViewGroupUserRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <inheritdoc />
        public override string GetUuid(Entities.ViewGroupUserRelationship entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns null when the relationship has no User, which MarkDependencies takes to mean
        /// there is no parent of that kind.
        /// </summary>
        private static EntityIdentifier GetParentUserIdentifier(Entities.ViewGroupUserRelationship entity, ExportContext context)
        {
            var parentEntity = entity.User;
            if (parentEntity != null)
            {
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }

            return null;
        }

        /// <inheritdoc />
        public override string GetOuid(Entities.ViewGroupUserRelationship entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Same as the User helper, but for the ProjectUser side of the relationship.
        /// </summary>
        private static EntityIdentifier GetParentProjectUserIdentifier(Entities.ViewGroupUserRelationship entity, ExportContext context)
        {
            var parentEntity = entity.ProjectUser;
            if (parentEntity != null)
            {
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }

            return null;
        }

        /// <inheritdoc />
        public override string GetCuid(Entities.ViewGroupUserRelationship entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        private EntityIdentifier GetAssociatedViewGroupIdentifier(Entities.ViewGroupUserRelationship entity, ExportContext context)
        {
            var associatedEntity = entity.ViewGroup;
            if (associatedEntity == null)
            {
                return null;
            }

            EntityIdentifier associatedEntityIdentifier = new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            return associatedEntityIdentifier;
        }

        /// <inheritdoc />
        public override long GetLastRevisionId(Entities.ViewGroupUserRelationship entity, ExportContext context)
        {
            // Returns the revision point id of the latest revision, or -1 when the entity has no
            // revision.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ViewGroupUserRelationshipRevisionPointId;
            }

            return -1;
        }
    }
}
