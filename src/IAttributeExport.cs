/*
 * Writes an attribute entity to XMI and marks what it depends on, first handing every shared
 * element-level step to the IElement exporter held in the context and then adding the attribute's
 * own values and references. The attribute-specific references are Type and ClassProperty, written
 * as XMI ids obtained from the exporters for those kinds. The same names passed to
 * ExportReferenceEntity gate both the written reference attributes and the entities marked in
 * MarkDependencies, so a reference that is written is also marked. Other exporters are looked up
 * through the context by the runtime type of the referenced entity.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class IAttributeExport : EntityExportBase<IAttribute, ExportContext>
    {
        /// <summary>
        /// Element-level attributes are written before the attribute-specific ones, so on the
        /// element both sets appear with the inherited ones first. Non-string values go through
        /// XmlConvert, or through the context's XmlEnumConvert for enum-like members, giving
        /// culture-independent text.
        /// </summary>
        public override void WriteXmiValueAttributes(IAttribute entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("TechnicalName", entity.TechnicalName);
            writer.WriteAttributeString("IsReadOnly", XmlConvert.ToString(entity.IsReadOnly));
            // Note and Cardinality are the only optional values here: each needs ExportProperty to
            // allow its name and a non-null value, otherwise the XML attribute is left out
            // entirely.
            if (ExportProperty("Note", context))
            {
                if (entity.Note != null)
                {
                    writer.WriteAttributeString("Note", entity.Note);
                }
            }
            // ClassAttribute and every value after it are written without any ExportProperty
            // check.
            writer.WriteAttributeString("ClassAttribute", XmlConvert.ToString(entity.ClassAttribute));
            if (ExportProperty("Cardinality", context))
            {
                if (entity.Cardinality != null)
                {
                    writer.WriteAttributeString("Cardinality", entity.Cardinality);
                }
            }
            writer.WriteAttributeString("IsOrdered", XmlConvert.ToString(entity.IsOrdered));
            writer.WriteAttributeString("IsUnique", XmlConvert.ToString(entity.IsUnique));
            writer.WriteAttributeString("ConnectionType", context.XmlEnumConvert.ToString(entity.ConnectionType));
            writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
            writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
            writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
            writer.WriteAttributeString("ByteArrayFormat", context.XmlEnumConvert.ToString(entity.ByteArrayFormat));
            writer.WriteAttributeString("LargeTextFormat", context.XmlEnumConvert.ToString(entity.LargeTextFormat));
        }

        /// <summary>
        /// Each reference is written as the XMI id returned by the exporter for the referenced
        /// kind, and only when ExportReferenceEntity allows the name and the reference is not null.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IAttribute entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            if(ExportReferenceEntity(entity, "Type", context))
            {
                if(entity.Type != null)
                {
                    writer.WriteAttributeString("Type", context.ITypeExportInstance.GetXmiId(entity.Type, context));
                }
            }
            if(ExportReferenceEntity(entity, "ClassProperty", context))
            {
                if(entity.ClassProperty != null)
                {
                    writer.WriteAttributeString("ClassProperty", context.IClassPropertyExportInstance.GetXmiId(entity.ClassProperty, context));
                }
            }
        }

        /// <summary>
        /// Attributes add no file streams or child object elements of their own, so this override
        /// and the next two only forward to the IElement exporter.
        /// </summary>
        public override void WriteFileStreamReferences(IAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Element-level dependencies are marked first, then Type and ClassProperty; the helpers
        /// return null when ExportReferenceEntity rejects the name or the reference is null, so
        /// nothing extra is marked in those cases.
        /// </summary>
        public override void MarkDependencies(IAttribute entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
            EntityIdentifier associatedTypeIdentifier = GetAssociatedTypeIdentifier(entity, context);
            if (associatedTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedTypeIdentifier.Type).MarkForExport(associatedTypeIdentifier, context);
            }
            EntityIdentifier associatedClassPropertyIdentifier = GetAssociatedClassPropertyIdentifier(entity, context);
            if (associatedClassPropertyIdentifier != null)
            {
                context.GetExporterInstance(associatedClassPropertyIdentifier.Type).MarkForExport(associatedClassPropertyIdentifier, context);
            }
        }

        public override void MarkChildren(IAttribute entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are taken unchanged from the IElement exporter.
        /// </summary>
        public override string GetUuid(IAttribute entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IAttribute entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IAttribute entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The identifier pairs the referenced entity's runtime type from GetType with the id from
        /// EntityManager; MarkDependencies uses that type to pick the exporter through
        /// GetExporterInstance.
        /// </summary>
        private EntityIdentifier GetAssociatedTypeIdentifier(IAttribute entity, ExportContext context)
        {
            if(!ExportReferenceEntity(entity, "Type", context))
            {
                return null;
            }
            IType associatedEntity = entity.Type;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }
        
        /// <summary>
        /// Returns the IAttributeRevisionPointId of the last revision found through the context's
        /// NHibernate session, or -1 when GetLastRevision yields null.
        /// </summary>
        public override long GetLastRevisionId(IAttribute entity, ExportContext context)
        {
            IAttributeRevision diagrammableElementRevision = entity.GetLastRevision(context.NHibernateSession);
            if(diagrammableElementRevision != null)
            {
                return diagrammableElementRevision.IAttributeRevisionPointId;
            }
            return -1;
        }

        /// <summary>
        /// Works like GetAssociatedTypeIdentifier, gated by the name "ClassProperty".
        /// </summary>
        private EntityIdentifier GetAssociatedClassPropertyIdentifier(IAttribute entity, ExportContext context)
        {
            if(!ExportReferenceEntity(entity, "ClassProperty", context))
            {
                return null;
            }
            IClassProperty associatedEntity = entity.ClassProperty;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }

        /// <summary>
        /// This helper and the three below follow the implemented aggregation and association links
        /// with no ExportReferenceEntity gate, returning null when the link is empty.
        /// </summary>
        private static EntityIdentifier GetAssociatedImplementedPartAggregationIdentifier(IAttribute entity, ExportContext context)
        {
            IAggregation associatedEntity = entity.ImplementedPartAggregation;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }

        private static EntityIdentifier GetAssociatedImplementedContainerAggregationIdentifier(IAttribute entity, ExportContext context)
        {
            IAggregation associatedEntity = entity.ImplementedContainerAggregation;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }

        private static EntityIdentifier GetAssociatedImplementedSecondAssociationIdentifier(IAttribute entity, ExportContext context)
        {
            IAssociation associatedEntity = entity.ImplementedSecondAssociation;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }

        private static EntityIdentifier GetAssociatedImplementedFirstAssociationIdentifier(IAttribute entity, ExportContext context)
        {
            IAssociation associatedEntity = entity.ImplementedFirstAssociation;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }
    }
}
