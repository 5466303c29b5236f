/*
 * Serializes a HierarchicalQuery entity to XMI through an XmlWriter, as one exporter among many
 * that the ExportContext looks up by entity type. Export runs in two phases. The marking phase
 * (MarkDependencies, MarkChildren, MarkAdditionalDependencies) decides which related entities go
 * out and records each owned child's identifier under a collection name. The writing phase then
 * emits attributes and asks each recorded child's exporter to write itself under that same name.
 * Most members first delegate to the context's IElementExportInstance so the shared element data
 * is handled, then add the query's own data.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Optional data is emitted only when the base class's ExportProperty, ExportReferenceEntity or
    /// ExportChildEntities checks allow it for the current context, so one class serves several
    /// export modes.
    /// </summary>
    public class HierarchicalQueryExport : EntityExportBase<HierarchicalQuery, ExportContext>
    {
        /// <summary>
        /// Element attributes are written first, then the query's own attributes.
        /// EntityOrWrapperTypeFullName, IsRow, ExecutionKind, WorkloadUnit, TimeUnit,
        /// ShowMultiLineRTF and ShowRTFAsPlainText are always written. The rest are skipped when
        /// their property is not exported or has no value, so a reader must treat a missing
        /// attribute as unset rather than as a default.
        /// </summary>
        public override void WriteXmiValueAttributes(HierarchicalQuery entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            writer.WriteAttributeString("EntityOrWrapperTypeFullName", entity.EntityOrWrapperTypeFullName);

            // XmlConvert gives culture-independent lowercase text, so true is written as "true"
            // whatever the thread culture is.
            writer.WriteAttributeString("IsRow", XmlConvert.ToString(entity.IsRow));

            if (this.ExportProperty("WhereConditions", context) && entity.WhereConditions != null)
            {
                writer.WriteAttributeString("WhereConditions", entity.WhereConditions);
            }

            if (this.ExportProperty("Icon", context) && entity.Icon != null)
            {
                // The icon bytes are Base64-encoded so binary data fits in an attribute; for
                // example, the bytes 1, 2, 3 become "AQID".
                writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
            }

            if (this.ExportProperty("ContextMenuConfiguration", context) && entity.ContextMenuConfiguration != null)
            {
                writer.WriteAttributeString("ContextMenuConfiguration", entity.ContextMenuConfiguration);
            }

            // Enums go through the context's XmlEnumConvert, so their text form is decided there
            // and not by Enum.ToString.
            writer.WriteAttributeString("ExecutionKind", context.XmlEnumConvert.ToString(entity.ExecutionKind));

            // Two separate conditions apply here: the property must be selected for export and the
            // nullable value must be set. If either fails, no attribute is written at all.
            if (this.ExportProperty("Color", context))
            {
                if (entity.Color.HasValue)
                {
                    writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color.Value));
                }
            }

            writer.WriteAttributeString("WorkloadUnit", context.XmlEnumConvert.ToString(entity.WorkloadUnit));

            writer.WriteAttributeString("TimeUnit", context.XmlEnumConvert.ToString(entity.TimeUnit));

            writer.WriteAttributeString("ShowMultiLineRTF", XmlConvert.ToString(entity.ShowMultiLineRTF));

            if (this.ExportProperty("DerivedEntityOrWrapperTypeFullName", context) && entity.DerivedEntityOrWrapperTypeFullName != null)
            {
                writer.WriteAttributeString("DerivedEntityOrWrapperTypeFullName", entity.DerivedEntityOrWrapperTypeFullName);
            }

            if (this.ExportProperty("GridPagingIsEnabled", context))
            {
                if (entity.GridPagingIsEnabled.HasValue)
                {
                    writer.WriteAttributeString("GridPagingIsEnabled", XmlConvert.ToString(entity.GridPagingIsEnabled.Value));
                }
            }

            if (this.ExportProperty("GridPagingDefaultSize", context))
            {
                if (entity.GridPagingDefaultSize.HasValue)
                {
                    writer.WriteAttributeString("GridPagingDefaultSize", XmlConvert.ToString(entity.GridPagingDefaultSize.Value));
                }
            }

            writer.WriteAttributeString("ShowRTFAsPlainText", XmlConvert.ToString(entity.ShowRTFAsPlainText));
        }

        /// <summary>
        /// References are written as XMI ids obtained from the stereotype exporter instead of
        /// embedding the stereotype. MarkDependencies marks the same stereotypes under the same
        /// ExportReferenceEntity checks, which lets these ids resolve to elements present in the
        /// output.
        /// </summary>
        public override void WriteXmiReferenceAttributes(HierarchicalQuery entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            if (this.ExportReferenceEntity(entity, "ContextStereoType", context))
            {
                if (entity.ContextStereoType != null)
                {
                    writer.WriteAttributeString("ContextStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.ContextStereoType, context));
                }
            }

            if (this.ExportReferenceEntity(entity, "DerivedContextStereoType", context))
            {
                if (entity.DerivedContextStereoType != null)
                {
                    writer.WriteAttributeString("DerivedContextStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.DerivedContextStereoType, context));
                }
            }
        }

        /// <summary>
        /// The query adds no file streams of its own, so only the element's stream references are
        /// written.
        /// </summary>
        public override void WriteFileStreamReferences(HierarchicalQuery entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(HierarchicalQuery entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Child elements are written in a fixed order: ContextElements, QueryJoins,
        /// QueryProperties, then QueryNavigationInfos. The identifiers come from what MarkChildren
        /// recorded with AddMarkedChildEntity, so the collection names here must match those in
        /// MarkChildren exactly. A child recorded under a different name would be marked but never
        /// written.
        /// </summary>
        public override void WriteXmiObjectElements(HierarchicalQuery entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            foreach (EntityIdentifier childIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "ContextElements", context))
            {
                // The exporter is chosen by the child's recorded runtime type, so subclasses of a
                // child type are written by their own exporter.
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ContextElements", writer, context);
            }

            foreach (EntityIdentifier childIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "QueryJoins", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "QueryJoins", writer, context);
            }

            foreach (EntityIdentifier childIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "QueryProperties", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "QueryProperties", writer, context);
            }

            foreach (EntityIdentifier childIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "QueryNavigationInfos", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "QueryNavigationInfos", writer, context);
            }
        }

        /// <summary>
        /// Referenced stereotypes are marked without their children, only so the ids written by
        /// WriteXmiReferenceAttributes have targets in the export. A null identifier means the
        /// reference is either not exported or not set, and it is skipped.
        /// </summary>
        public override void MarkDependencies(HierarchicalQuery entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            EntityIdentifier contextStereoTypeEntityIdentifier = GetAssociatedContextStereoTypeIdentifier(entity, context);
            if (contextStereoTypeEntityIdentifier != null)
            {
                context.GetExporterInstance(contextStereoTypeEntityIdentifier.Type).MarkForExport(contextStereoTypeEntityIdentifier, context);
            }

            EntityIdentifier derivedContextStereoTypeEntityIdentifier = GetAssociatedDerivedContextStereoTypeIdentifier(entity, context);
            if (derivedContextStereoTypeEntityIdentifier != null)
            {
                context.GetExporterInstance(derivedContextStereoTypeEntityIdentifier.Type).MarkForExport(derivedContextStereoTypeEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Each owned child is marked together with its own children, which makes marking recursive
        /// down the query's tree. Its identifier is then filed under this query's identifier and
        /// the collection name, for WriteXmiObjectElements to read back later.
        /// </summary>
        public override void MarkChildren(HierarchicalQuery entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
            foreach (EntityIdentifier childIdentifier in this.GetChildContextElementsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ContextElements", childIdentifier, context);
            }

            foreach (EntityIdentifier childIdentifier in this.GetChildQueryJoinsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "QueryJoins", childIdentifier, context);
            }

            foreach (EntityIdentifier childIdentifier in this.GetChildQueryPropertiesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "QueryProperties", childIdentifier, context);
            }

            foreach (EntityIdentifier childIdentifier in this.GetChildQueryNavigationInfosIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "QueryNavigationInfos", childIdentifier, context);
            }
        }

        /// <summary>
        /// The query uses the element's identity scheme, so its Uuid, Ouid and Cuid come from the
        /// element exporter unchanged.
        /// </summary>
        public override string GetUuid(HierarchicalQuery entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Returns an empty sequence when the ContextElements collection is excluded from export.
        /// Otherwise the result is a filled collection, not a lazy query, so the caller sees a
        /// fixed list.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildContextElementsIdentifiers(HierarchicalQuery entity, ExportContext context)
        {
            if (!this.ExportChildEntities(entity, "ContextElements", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // This predicate accepts every child, so the only per-child filter is the
            // IgnoreChildByExport check below.
            Func<HierarchicalQueryContextElement, bool> exportChildEntityPredicate = childEntityInstance => true;

            Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
            foreach (HierarchicalQueryContextElement childEntityInstance in entity.ContextElements.Where(exportChildEntityPredicate))
            {
                // Children are skipped by id under a key made of the owner type and collection
                // name, here "HierarchicalQuery.ContextElements".
                if (context.IgnoreChildByExport("HierarchicalQuery.ContextElements", childEntityInstance.Id))
                {
                    continue;
                }

                // GetType gives the runtime type, which later selects the matching exporter
                // through GetExporterInstance.
                EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
        }

        public override string GetOuid(HierarchicalQuery entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Works the same way as GetChildContextElementsIdentifiers, but for QueryJoins, using the
        /// ignore key "HierarchicalQuery.QueryJoins".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildQueryJoinsIdentifiers(HierarchicalQuery entity, ExportContext context)
        {
            if (!this.ExportChildEntities(entity, "QueryJoins", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<HierarchicalQueryJoin, bool> exportChildEntityPredicate = childEntityInstance => true;

            Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
            foreach (HierarchicalQueryJoin childEntityInstance in entity.QueryJoins.Where(exportChildEntityPredicate))
            {
                if (context.IgnoreChildByExport("HierarchicalQuery.QueryJoins", childEntityInstance.Id))
                {
                    continue;
                }

                EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
        }

        public override string GetCuid(HierarchicalQuery entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Looks up the last revision through the context's NHibernate session and returns its
        /// HierarchicalQueryRevisionPointId. When the query has no revision, it returns -1.
        /// </summary>
        public override long GetLastRevisionId(HierarchicalQuery entity, ExportContext context)
        {
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.HierarchicalQueryRevisionPointId;
            }

            return -1;
        }

        /// <summary>
        /// Works the same way as the other child helpers, but for QueryProperties, using the ignore
        /// key "HierarchicalQuery.QueryProperties".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildQueryPropertiesIdentifiers(HierarchicalQuery entity, ExportContext context)
        {
            if (!this.ExportChildEntities(entity, "QueryProperties", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<HierarchicalQueryProperty, bool> exportChildEntityPredicate = childEntityInstance => true;

            Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
            foreach (HierarchicalQueryProperty childEntityInstance in entity.QueryProperties.Where(exportChildEntityPredicate))
            {
                if (context.IgnoreChildByExport("HierarchicalQuery.QueryProperties", childEntityInstance.Id))
                {
                    continue;
                }

                EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
        }

        /// <summary>
        /// Works the same way as the other child helpers, but for QueryNavigationInfos, using the
        /// ignore key "HierarchicalQuery.QueryNavigationInfos".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildQueryNavigationInfosIdentifiers(HierarchicalQuery entity, ExportContext context)
        {
            if (!this.ExportChildEntities(entity, "QueryNavigationInfos", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<HierarchicalQueryNavigationInfo, bool> exportChildEntityPredicate = childEntityInstance => true;

            Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
            foreach (HierarchicalQueryNavigationInfo childEntityInstance in entity.QueryNavigationInfos.Where(exportChildEntityPredicate))
            {
                if (context.IgnoreChildByExport("HierarchicalQuery.QueryNavigationInfos", childEntityInstance.Id))
                {
                    continue;
                }

                EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
        }

        /// <summary>
        /// Returns null both when the ContextStereoType reference is not exported and when it is
        /// not set. MarkDependencies treats both cases the same and marks nothing.
        /// </summary>
        private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(HierarchicalQuery entity, ExportContext context)
        {
            if (!this.ExportReferenceEntity(entity, "ContextStereoType", context))
            {
                return null;
            }

            IStereoType associatedEntity = entity.ContextStereoType;
            if (null != associatedEntity)
            {
                // The identifier uses the stereotype's runtime type, so the exporter for that
                // concrete class does the marking.
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }

            return null;
        }

        /// <summary>
        /// Takes an ExportContextBase rather than an ExportContext, since it only reads ExportType.
        /// </summary>
        public override void MarkAdditionalDependencies(HierarchicalQuery entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            // Normal, DiagramElementExport, RelationExport and ElementExport exports add nothing
            // here. Any other export type, including values added to the enum later, falls to the
            // default branch and calls ForceChildExport.
            switch (context.ExportType)
            {
                case ExportType.Normal:
                case ExportType.DiagramElementExport:
                case ExportType.RelationExport:
                case ExportType.ElementExport:
                    return;
                default:
                    this.ForceChildExport(entity, entityIdentifier, context);
                    break;
            }
        }

        /// <summary>
        /// Mirrors GetAssociatedContextStereoTypeIdentifier for the DerivedContextStereoType
        /// reference. It returns null when that reference is excluded from export or not set.
        /// </summary>
        private EntityIdentifier GetAssociatedDerivedContextStereoTypeIdentifier(HierarchicalQuery entity, ExportContext context)
        {
            if (!this.ExportReferenceEntity(entity, "DerivedContextStereoType", context))
            {
                return null;
            }

            IStereoType associatedEntity = entity.DerivedContextStereoType;
            if (null != associatedEntity)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }

            return null;
        }
    }
}
