/*
 * Serializes an aggregation entity, a link between a container class and a part class, into XMI
 * attributes, and marks the entities it refers to so they are exported as well. Every step first
 * hands the entity to the element exporter held in the context, then adds what is specific to
 * aggregations. Optional properties and references go through the base class filters
 * ExportProperty and ExportReferenceEntity. MarkDependencies applies the same reference filters
 * and null checks as WriteXmiReferenceAttributes, so each id written as a reference attribute
 * belongs to an entity that was also marked for export.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System;
    using System.Xml;

    /// <summary>
    /// Holds no state of its own; all shared state, including the other exporters and the
    /// NHibernate session, comes in through the ExportContext argument.
    /// </summary>
    public class IAggregationExport : EntityExportBase<IAggregation, ExportContext>
    {
        /// <summary>
        /// Must be called while the writer has a start element open, since XmlWriter only accepts
        /// attributes there; the element exporter's attributes come out first, ahead of the
        /// aggregation's own.
        /// </summary>
        public override void WriteXmiValueAttributes(IAggregation entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("ContainerRoleName", entity.ContainerRoleName);
            writer.WriteAttributeString("ContainerCardinality", entity.ContainerCardinality);
            // XmlConvert renders booleans as lowercase "true" or "false", so the six role flags
            // always appear in that form whatever the culture.
            writer.WriteAttributeString("ContainerIsOrdered", XmlConvert.ToString(entity.ContainerIsOrdered));
            writer.WriteAttributeString("ContainerIsUnique", XmlConvert.ToString(entity.ContainerIsUnique));
            writer.WriteAttributeString("ContainerIsStandard", XmlConvert.ToString(entity.ContainerIsStandard));
            writer.WriteAttributeString("PartRoleName", entity.PartRoleName);
            writer.WriteAttributeString("PartCardinality", entity.PartCardinality);
            writer.WriteAttributeString("PartIsOrdered", XmlConvert.ToString(entity.PartIsOrdered));
            writer.WriteAttributeString("PartIsUnique", XmlConvert.ToString(entity.PartIsUnique));
            writer.WriteAttributeString("PartIsStandard", XmlConvert.ToString(entity.PartIsStandard));
            // Constraints is skipped when the context excludes the property and also when it is
            // null, so a missing attribute can mean either case.
            if (ExportProperty("Constraints", context))
            {
                if (entity.Constraints != null)
                {
                    writer.WriteAttributeString("Constraints", entity.Constraints);
                }
            }
            // Composition has no filter and is written for every aggregation, unlike Constraints
            // and Note around it.
            writer.WriteAttributeString("Composition", XmlConvert.ToString(entity.Composition));
            if (ExportProperty("Note", context))
            {
                if (entity.Note != null)
                {
                    writer.WriteAttributeString("Note", entity.Note);
                }
            }
        }

        /// <summary>
        /// Reference attributes carry the XmiId of the target, obtained from the exporter for the
        /// target's type rather than from this class.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IAggregation entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            if (ExportReferenceEntity(entity, "PartProperty", context))
            {
                if (entity.PartProperty != null)
                {
                    // PartProperty is written only when the reference filter allows it and the
                    // property is set; otherwise the attribute is left out.
                    writer.WriteAttributeString("PartProperty", context.IClassPropertyExportInstance.GetXmiId(entity.PartProperty, context));
                }
            }
            if (ExportReferenceEntity(entity, "ContainerProperty", context))
            {
                if (entity.ContainerProperty != null)
                {
                    writer.WriteAttributeString("ContainerProperty", context.IClassPropertyExportInstance.GetXmiId(entity.ContainerProperty, context));
                }
            }
            // Container and Part pass through no filter or null check, so both attributes are
            // written on every call.
            writer.WriteAttributeString("Container", context.IClassExportInstance.GetXmiId(entity.Container, context));
            writer.WriteAttributeString("Part", context.IClassExportInstance.GetXmiId(entity.Part, context));
            if (ExportReferenceEntity(entity, "ContainerAttribute", context))
            {
                if (entity.ContainerAttribute != null)
                {
                    writer.WriteAttributeString("ContainerAttribute", context.IAttributeExportInstance.GetXmiId(entity.ContainerAttribute, context));
                }
            }
            if (ExportReferenceEntity(entity, "PartAttribute", context))
            {
                if (entity.PartAttribute != null)
                {
                    writer.WriteAttributeString("PartAttribute", context.IAttributeExportInstance.GetXmiId(entity.PartAttribute, context));
                }
            }
        }

        /// <summary>
        /// This method and the next two add nothing for aggregations and pass straight through to
        /// the element exporter.
        /// </summary>
        public override void WriteFileStreamReferences(IAggregation entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IAggregation entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IAggregation entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Marks the element-level dependencies first, then each entity this aggregation refers to,
        /// by resolving an identifier and asking the exporter for that identifier's runtime type to
        /// mark it.
        /// </summary>
        public override void MarkDependencies(IAggregation entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
            EntityIdentifier partPropertyIdentifier = GetAssociatedPartPropertyIdentifier(entity, context);
            if (partPropertyIdentifier != null)
            {
                // The exporter is looked up by the identifier's Type, which comes from GetType on
                // the entity, so the runtime class picks the exporter rather than the declared
                // property type.
                context.GetExporterInstance(partPropertyIdentifier.Type).MarkForExport(partPropertyIdentifier, context);
            }
            EntityIdentifier containerPropertyIdentifier = GetAssociatedContainerPropertyIdentifier(entity, context);
            if (containerPropertyIdentifier != null)
            {
                context.GetExporterInstance(containerPropertyIdentifier.Type).MarkForExport(containerPropertyIdentifier, context);
            }
            // The container and part identifiers get no null check before Type is read, unlike the
            // four optional references.
            EntityIdentifier containerIdentifier = GetAssociatedContainerIdentifier(entity, context);
            context.GetExporterInstance(containerIdentifier.Type).MarkForExport(containerIdentifier, context);
            EntityIdentifier partIdentifier = GetAssociatedPartIdentifier(entity, context);
            context.GetExporterInstance(partIdentifier.Type).MarkForExport(partIdentifier, context);
            EntityIdentifier containerAttributeIdentifier = GetAssociatedContainerAttributeIdentifier(entity, context);
            if (containerAttributeIdentifier != null)
            {
                context.GetExporterInstance(containerAttributeIdentifier.Type).MarkForExport(containerAttributeIdentifier, context);
            }
            EntityIdentifier partAttributeIdentifier = GetAssociatedPartAttributeIdentifier(entity, context);
            if (partAttributeIdentifier != null)
            {
                context.GetExporterInstance(partAttributeIdentifier.Type).MarkForExport(partAttributeIdentifier, context);
            }
        }

        /// <summary>
        /// Aggregations contribute no children of their own; only the element exporter's children
        /// are marked.
        /// </summary>
        public override void MarkChildren(IAggregation entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// The Uuid, Ouid and Cuid strings are taken from the element exporter unchanged, so an
        /// aggregation is identified exactly as its element base is.
        /// </summary>
        public override string GetUuid(IAggregation entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IAggregation entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IAggregation entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns null when the reference filter excludes PartProperty or when it is unset, which
        /// MarkDependencies reads as nothing to mark.
        /// </summary>
        private EntityIdentifier GetAssociatedPartPropertyIdentifier(IAggregation entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "PartProperty", context))
            {
                return null;
            }

            IClassProperty associatedEntity = entity.PartProperty;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }

            return null;
        }

        /// <summary>
        /// Gives the IAggregationRevisionPointId of the newest revision loaded through the
        /// context's NHibernate session, or -1 when GetLastRevision returns null.
        /// </summary>
        public override long GetLastRevisionId(IAggregation entity, ExportContext context)
        {
            IAggregationRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.IAggregationRevisionPointId;
            }
            return -1L;
        }

        private EntityIdentifier GetAssociatedContainerPropertyIdentifier(IAggregation entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ContainerProperty", context))
            {
                return null;
            }

            IClassProperty associatedEntity = entity.ContainerProperty;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }

            return null;
        }

        /// <summary>
        /// Container and Part are mandatory references, so unlike the other helpers this one and
        /// the next skip the ExportReferenceEntity check.
        /// </summary>
        private EntityIdentifier GetAssociatedContainerIdentifier(IAggregation entity, ExportContext context)
        {
            IClass associatedEntity = entity.Container;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }

            return null;
        }

        private EntityIdentifier GetAssociatedPartIdentifier(IAggregation entity, ExportContext context)
        {
            IClass associatedEntity = entity.Part;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }

            return null;
        }

        private EntityIdentifier GetAssociatedContainerAttributeIdentifier(IAggregation entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ContainerAttribute", context))
            {
                return null;
            }

            IAttribute associatedEntity = entity.ContainerAttribute;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }

            return null;
        }

        private EntityIdentifier GetAssociatedPartAttributeIdentifier(IAggregation entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "PartAttribute", context))
            {
                return null;
            }

            IAttribute associatedEntity = entity.PartAttribute;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }

            return null;
        }
    }
}
