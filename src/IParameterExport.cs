/*
 * Exports parameters to XMI by first handing each step to the IElement exporter held in the
 * context, then adding the parameter-specific parts. These parts are the Constant, TechnicalName
 * and Specifiers attributes and a Type reference written as the referenced type's XMI id. When
 * dependencies are marked, the referenced type is queued for export, gated by the same
 * ExportReferenceEntity check that controls writing the Type attribute. Ids come from the IElement
 * exporter, and the revision id comes from the last revision, or -1.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// XML export for IParameter
    /// </summary>
    public class IParameterExport : EntityExportBase<IParameter, ExportContext>
    {
        /// <see cref="XmiExportImport.EntityExportBase.WriteXmiValueAttributes(object,XmlWriter,ExportContextBase)"/>
        public override void WriteXmiValueAttributes(IParameter entity, XmlWriter writer, ExportContext context)
        {
            // The shared element attributes are written first, and the parameter's own attributes
            // follow on the same element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

                                //write attribute Constant
            writer.WriteAttributeString("Constant", XmlConvert.ToString(entity.Constant));

                                //write attribute TechnicalName 
            writer.WriteAttributeString("TechnicalName", entity.TechnicalName);

                                //write attribute Specifiers
            writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
        }

        /// <see cref="XmiExportImport.EntityExportBase.WriteXmiReferenceAttributes(object,XmlWriter,ExportContextBase)"/>
        public override void WriteXmiReferenceAttributes(IParameter entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // This check must stay in step with GetAssociatedTypeIdentifier. The Type attribute is
            // then written only when the same reference is also queued for export.
            if (ExportReferenceEntity(entity, "Type", context))
            {
                if (entity.Type != null)
                {
                    // The reference holds the type's XMI id from the context's type exporter, not
                    // the entity's database identifier.
                    writer.WriteAttributeString("Type", context.ITypeExportInstance.GetXmiId(entity.Type, context));
                }
            }
        }

        /// <see cref="XmiExportImport.EntityExportBase.WriteFileStreamReferences(object,EntityIdentifier,XmlWriter,ExportContextBase)"/>
        public override void WriteFileStreamReferences(IParameter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Parameters have no file streams of their own, so only the element's streams are
            // referenced.
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <see cref="XmiExportImport.EntityExportBase.WriteFileStreams(object,EntityIdentifier,XmlWriter,ExportContextBase)"/>
        public override void WriteFileStreams(IParameter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Only the element's streams are written, and this exporter adds nothing.
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <see cref="XmiExportImport.EntityExportBase.WriteXmiObjectElements(object,EntityIdentifier,XmlWriter,ExportContextBase)"/>
        public override void WriteXmiObjectElements(IParameter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Parameters add no nested object elements beyond those of the element.
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <see cref="XmiExportImport.EntityExportBase.MarkDependencies(object,EntityIdentifier,ExportContextBase)"/>
        public override void MarkDependencies(IParameter entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependencies of the element part are marked first, before the parameter's own Type
            // dependency.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // Mark associated type
            var typeIdentifier = GetAssociatedTypeIdentifier(entity, context);
            // This is null when the Type reference is excluded or unset, and then nothing extra is
            // marked.
            if (typeIdentifier != null)
            {
                // The exporter is resolved by the type's runtime class, so each concrete type is
                // marked by its own exporter.
                context.GetExporterInstance(typeIdentifier.Type).MarkForExport(typeIdentifier, context);
            }
        }

        /// <see cref="XmiExportImport.EntityExportBase.MarkChildren(object,EntityIdentifier,ExportContextBase)"/>
        public override void MarkChildren(IParameter entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Parameters contribute no children of their own.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <see cref="XmiExportImport.EntityExportBase.GetUuid(object,ExportContextBase)"/>
        public override string GetUuid(IParameter entity, ExportContext context)
        {
            // Identity is entirely that of the element part.
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <see cref="XmiExportImport.EntityExportBase.GetOuid(object,ExportContextBase)"/>
        public override string GetOuid(IParameter entity, ExportContext context)
        {
            // The IElement exporter supplies the object id, as it does for the Uuid.
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Returns the identifier of the associated type.
        /// </summary>
        private EntityIdentifier GetAssociatedTypeIdentifier(IParameter entity, ExportContext context)
        {
            // This applies the same gate as WriteXmiReferenceAttributes. An excluded reference is
            // neither written nor pulled into the export.
            if (!ExportReferenceEntity(entity, "Type", context))
            {
                return null;
            }

            IType type = entity.Type;
            if (type != null)
            {
                // The identifier pairs the runtime type with the EntityManager id, as
                // GetExporterInstance needs.
                return new EntityIdentifier(type.GetType(), EntityManager.GetIdentifier(type, context));
            }

            // An unset type gives null.
            return null;
        }

        /// <see cref="XmiExportImport.EntityExportBase.GetCuid(object,ExportContextBase)"/>
        public override string GetCuid(IParameter entity, ExportContext context)
        {
            // The IElement exporter supplies the Cuid as well, so every id of a parameter is the
            // element's.
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <see cref="XmiExportImport.EntityExportBase.GetLastRevisionId(object,ExportContextBase)"/>
        public override long GetLastRevisionId(IParameter entity, ExportContext context)
        {
            // The revision is loaded through the context's NHibernate session.
            IParameterRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (entityRevision != null)
            {
                // The revision point id identifies the last revision.
                return entityRevision.IParameterRevisionPointId;
            }

            // -1 means no revision was found.
            return -1;
        }
    }
} //namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
