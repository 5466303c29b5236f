/*
 * Writes one AvailableHierarchicalQueryForStereotype entity into an XMI export and marks the
 * entities it depends on, following the same pattern as the document-template variant, minus the
 * export format and the optional target directory. The value attributes are the context-menu group
 * name and weight plus the optional localizations and icon. The reference attributes are the XMI
 * ids of the hierarchical query and the stereotype, both written unconditionally. MarkDependencies
 * always treats the context element configuration as the parent and records this entity in that
 * parent's "AvailableHierarchicalQueriesForStereotypes" collection, then marks the query and the
 * stereotype for export.
 */
using System;
using System.Xml;
using System.Resources;

using NHibernate;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class AvailableHierarchicalQueryForStereotypeExport : EntityExportBase<AvailableHierarchicalQueryForStereotype, ExportContext>
    {

        public override void WriteXmiValueAttributes(AvailableHierarchicalQueryForStereotype entity, XmlWriter writer, ExportContext context)
        {

            writer.WriteAttributeString("CommandContextMenuGroupName", entity.CommandContextMenuGroupName);

            // Culture-invariant formatting keeps the weight text the same on every locale.
            writer.WriteAttributeString("CommandContextMenuWeight", XmlConvert.ToString(entity.CommandContextMenuWeight));

            // The localization string and the icon are emitted only if the context exports them
            // and they are not null.
            if (ExportProperty("CommandLocalizations", context) && (entity.CommandLocalizations != null))
            {
                writer.WriteAttributeString("CommandLocalizations", entity.CommandLocalizations);
            }
            if (ExportProperty("CommandIcon", context) && (entity.CommandIcon != null))
            {
                // The icon bytes are Base64-encoded so that they fit in an attribute value.
                writer.WriteAttributeString("CommandIcon", Convert.ToBase64String(entity.CommandIcon));
            }
        }

        public override void WriteXmiReferenceAttributes(AvailableHierarchicalQueryForStereotype entity, XmlWriter writer, ExportContext context)
        {
            // Each id comes from the exporter the context holds for that entity type.
            writer.WriteAttributeString("HierarchicalQuery", context.HierarchicalQueryExportInstance.GetXmiId(entity.HierarchicalQuery, context));
            writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
        }

        /// <summary>
        /// No file streams or nested elements belong to this entity, so these overrides are empty.
        /// </summary>
        public override void WriteFileStreamReferences(AvailableHierarchicalQueryForStereotype entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(AvailableHierarchicalQueryForStereotype entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(AvailableHierarchicalQueryForStereotype entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(AvailableHierarchicalQueryForStereotype entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier identifier = GetParentContextElementConfigurationIdentifier(entity, context);
            // Here HasParent is set without a null check on the parent identifier, and the entity
            // is then registered under the parent's collection before its references are marked.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(identifier.Type).MarkForExport(identifier, context);
            AddMarkedChildEntity(identifier, "AvailableHierarchicalQueriesForStereotypes", entityIdentifier, context);
            {
                // Each referenced entity is marked through the exporter that the context returns
                // for the identifier's runtime type.
                EntityIdentifier associatedEntityIdentifier = GetAssociatedHierarchicalQueryIdentifier(entity, context);
                context.GetExporterInstance(associatedEntityIdentifier.Type).MarkForExport(associatedEntityIdentifier, context);
            }
            {
                EntityIdentifier associatedEntityIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
                context.GetExporterInstance(associatedEntityIdentifier.Type).MarkForExport(associatedEntityIdentifier, context);
            }
        }

        /// <summary>
        /// This entity has no children to mark.
        /// </summary>
        public override void MarkChildren(AvailableHierarchicalQueryForStereotype entity, EntityIdentifier entityIdentifier, ExportContext context)
        {

        }

        public override string GetUuid(AvailableHierarchicalQueryForStereotype entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        static private EntityIdentifier GetParentContextElementConfigurationIdentifier(AvailableHierarchicalQueryForStereotype entity, ExportContext context)
        {
            ContextElementConfiguration parentEntity = entity.ContextElementConfiguration;
            if (parentEntity != null)
            {
                // The parent's runtime type and its EntityManager identifier together form the key
                // that is used for marking.
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }
            return null;
        }

        public override string GetOuid(AvailableHierarchicalQueryForStereotype entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        EntityIdentifier GetAssociatedHierarchicalQueryIdentifier(AvailableHierarchicalQueryForStereotype entity, ExportContext context)
        {
            HierarchicalQuery associatedEntity = entity.HierarchicalQuery;
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        public override string GetCuid(AvailableHierarchicalQueryForStereotype entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        EntityIdentifier GetAssociatedStereoTypeIdentifier(AvailableHierarchicalQueryForStereotype entity, ExportContext context)
        {
            IStereoType associatedEntity = entity.StereoType;
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        /// <summary>
        /// The id of the last stored revision point is returned, or -1 when the entity has no
        /// revision.
        /// </summary>
        public override long GetLastRevisionId(AvailableHierarchicalQueryForStereotype entity, ExportContext context)
        {
            AvailableHierarchicalQueryForStereotypeRevision revision = AvailableHierarchicalQueryForStereotypeRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (revision != null)
            {
                return revision.AvailableHierarchicalQueryForStereotypeRevisionPointId;
            }
            return -1;
        }

    }

}
