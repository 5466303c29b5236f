/*
 * Serializes HierarchicalQueryNavigationInfo entities to XMI through EntityExportBase overrides.
 * Scalar values become attributes, and the target query becomes a reference attribute resolved by
 * the hierarchical query exporter. No file streams or nested elements are written. Before writing,
 * MarkDependencies pulls the owning hierarchical query and the target query into the export and
 * records this entity among the owner's QueryNavigationInfos children. Identity values and the
 * latest revision point id come straight from the entity.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;

    using System.CodeDom.Compiler;
    using System.Xml;

    using Ixtevo;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    /// <summary>
    /// Holds no state of its own; every override works from the entity and the shared
    /// ExportContext, which supplies the property selection, the NHibernate session and the other
    /// exporters.
    /// </summary>
    public class HierarchicalQueryNavigationInfoExport:EntityExportBase<HierarchicalQueryNavigationInfo, ExportContext>
    {
        public override void WriteXmiValueAttributes(HierarchicalQueryNavigationInfo entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // NavigationPath is written whatever the context's property selection is, unlike the
            // optional attributes below.
            writer.WriteAttributeString("NavigationPath", entity.NavigationPath);
            // An optional attribute is left out entirely, not written empty, when the context
            // excludes it or its value is null.
            if (ExportProperty("SourceArtifactPropertyName", context) && entity.SourceArtifactPropertyName != null)
            {
                writer.WriteAttributeString("SourceArtifactPropertyName", entity.SourceArtifactPropertyName);
            }
            if (ExportProperty("Color", context))
            {
                if (entity.Color != null)
                {
                    // XmlConvert gives the culture-invariant XML text of the nullable Color, so
                    // the value does not depend on the current locale.
                    writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color.Value));
                }
            }
            if (ExportProperty("WhereConditions", context) && entity.WhereConditions != null)
            {
                writer.WriteAttributeString("WhereConditions", entity.WhereConditions);
            }
        }

        public override void WriteXmiReferenceAttributes(HierarchicalQueryNavigationInfo entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // The reference holds the target query's XMI id as produced by the hierarchical query
            // exporter, so both ends use the same id.
            writer.WriteAttributeString("TargetQuery", context.HierarchicalQueryExportInstance.GetXmiId(entity.TargetQuery,context));
        }

        /// <summary>
        /// This method and the next two are empty because navigation infos carry no file stream
        /// data and no nested object elements.
        /// </summary>
        public override void WriteFileStreamReferences(HierarchicalQueryNavigationInfo entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(HierarchicalQueryNavigationInfo entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(HierarchicalQueryNavigationInfo entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(HierarchicalQueryNavigationInfo entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier parentEntityIdentifier = GetParentHierarchicalQueryIdentifier(entity, context);
            // Flags the identifier as owned by a parent query, then makes sure that parent is
            // exported too and files this entity under its QueryNavigationInfos children.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
            AddMarkedChildEntity(parentEntityIdentifier, "QueryNavigationInfos",entityIdentifier,context);

            // The target query is only marked for export, not linked as a parent, because the
            // navigation info merely points at it.
            EntityIdentifier targetQueryIdentifier = GetAssociatedTargetQueryIdentifier(entity, context);
            context.GetExporterInstance(targetQueryIdentifier.Type).MarkForExport(targetQueryIdentifier, context);
        }

        /// <summary>
        /// Navigation infos own no further entities, so there are no children to mark.
        /// </summary>
        public override void MarkChildren(HierarchicalQueryNavigationInfo entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are each turned into XML strings with XmlConvert.
        /// </summary>
        public override string GetUuid(HierarchicalQueryNavigationInfo entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns null when there is no owning query. Otherwise it builds the identifier from the
        /// runtime type and the EntityManager id.
        /// </summary>
        static EntityIdentifier GetParentHierarchicalQueryIdentifier(HierarchicalQueryNavigationInfo entity, ExportContext context)
        {
            HierarchicalQuery parentEntity = entity.HierarchicalQuery;
            if (parentEntity != null)
            {
                return new EntityIdentifier(parentEntity.GetType(),EntityManager.GetIdentifier(parentEntity,context));
            }
            return null;
        }

        public override string GetOuid(HierarchicalQueryNavigationInfo entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        private EntityIdentifier GetAssociatedTargetQueryIdentifier(HierarchicalQueryNavigationInfo entity, ExportContext context)
        {
            var associatedEntity = entity.TargetQuery;
            // A missing target query yields a null identifier instead of an identifier for a
            // nonexistent entity.
            if (associatedEntity == null) return null;

            return new EntityIdentifier(associatedEntity.GetType(),EntityManager.GetIdentifier(associatedEntity,context));
        }
        public override string GetCuid(HierarchicalQueryNavigationInfo entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(HierarchicalQueryNavigationInfo entity, ExportContext context)
        {
            // Loads the latest revision through the context's NHibernate session. A result of -1
            // means the entity has no revision.
            HierarchicalQueryNavigationInfoRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.HierarchicalQueryNavigationInfoRevisionPointId;
            }
            return -1;
        }
    }
}
