/*
 * Serializes a class entity into XMI by extending what the type exporter in the context produces,
 * and marks the model activity element the class may refer to. Each override first delegates to
 * that type exporter with the same arguments, then appends class-specific attributes. The single
 * optional reference is filtered and null-checked the same way when writing and when marking
 * dependencies.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System;
    using System.Xml;

    public class IClassExport : EntityExportBase<IClass, ExportContext>
    {
        /// <summary>
        /// Requires an open start element on the writer; the type-level attributes are emitted
        /// first, followed by the class-specific ones.
        /// </summary>
        public override void WriteXmiValueAttributes(IClass entity, XmlWriter writer, ExportContext context)
        {
            context.ITypeExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("Elementary", XmlConvert.ToString(entity.Elementary));
            // Script and Note are omitted both when the context excludes them and when their value
            // is null.
            if (ExportProperty("Script", context))
            {
                if (entity.Script != null)
                {
                    writer.WriteAttributeString("Script", entity.Script);
                }
            }
            writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color));
            if (ExportProperty("Note", context))
            {
                if (entity.Note != null)
                {
                    writer.WriteAttributeString("Note", entity.Note);
                }
            }
            writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
            writer.WriteAttributeString("IsPartial", XmlConvert.ToString(entity.IsPartial));
            // AccessType goes through the context's XmlEnumConvert instead of XmlConvert, so its
            // text form depends on that converter.
            writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
            writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
            writer.WriteAttributeString("ClassKey", entity.ClassKey);
        }

        /// <summary>
        /// Writes the type-level references, then the XmiId of the linked model activity element
        /// when the filter allows it and the reference is set.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IClass entity, XmlWriter writer, ExportContext context)
        {
            context.ITypeExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            if (ExportReferenceEntity(entity, "ModelActivityObjectElement", context))
            {
                if (entity.ModelActivityObjectElement != null)
                {
                    writer.WriteAttributeString("ModelActivityObjectElement", context.ModelActivityElementExportInstance.GetXmiId(entity.ModelActivityObjectElement, context));
                }
            }
        }

        /// <summary>
        /// The file stream, object element, children and id methods add nothing for classes and
        /// pass straight through to the type exporter.
        /// </summary>
        public override void WriteFileStreamReferences(IClass entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.ITypeExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IClass entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.ITypeExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IClass entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.ITypeExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Marks the type-level dependencies, then the model activity element if
        /// GetAssociatedModelActivityObjectElementIdentifier returns an identifier for it.
        /// </summary>
        public override void MarkDependencies(IClass entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.ITypeExportInstance.MarkDependencies(entity, entityIdentifier, context);
            EntityIdentifier modelActivityObjectElementIdentifier = GetAssociatedModelActivityObjectElementIdentifier(entity, context);
            if (modelActivityObjectElementIdentifier != null)
            {
                context.GetExporterInstance(modelActivityObjectElementIdentifier.Type).MarkForExport(modelActivityObjectElementIdentifier, context);
            }
        }

        public override void MarkChildren(IClass entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.ITypeExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(IClass entity, ExportContext context)
        {
            return context.ITypeExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IClass entity, ExportContext context)
        {
            return context.ITypeExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Returns null when the reference is filtered out or unset, which keeps marking in step
        /// with what WriteXmiReferenceAttributes writes.
        /// </summary>
        private EntityIdentifier GetAssociatedModelActivityObjectElementIdentifier(IClass entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ModelActivityObjectElement", context))
            {
                return null;
            }

            ModelActivityElement associatedEntity = entity.ModelActivityObjectElement;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }

            return null;
        }

        public override string GetCuid(IClass entity, ExportContext context)
        {
            return context.ITypeExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gives the IClassRevisionPointId of the newest revision from the context's NHibernate
        /// session, or -1 when no revision is returned.
        /// </summary>
        public override long GetLastRevisionId(IClass entity, ExportContext context)
        {
            IClassRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.IClassRevisionPointId;
            }
            return -1L;
        }
    }
}
