/*
 * Exports a method entity to XMI by layering method-specific data on top of the generic element
 * exporter reached through context.IElementExportInstance. Each writer, marking and identifier
 * method first calls the matching element-exporter method, so element-level attributes, file
 * streams, child elements and ids come from there. This class only adds the method's own value
 * attributes and its ReturnType reference. The same ExportReferenceEntity check on ReturnType
 * decides both whether the return type is marked as a dependency and whether its id is written as
 * an attribute.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class IMethodExport : EntityExportBase<IMethod, ExportContext>
    {
        /// <summary>
        /// Element attributes come first and method attributes follow; Script and Note are left out
        /// when ExportProperty excludes them or when they are null, while the other method
        /// attributes are written unconditionally.
        /// </summary>
        public override void WriteXmiValueAttributes(IMethod entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("TechnicalName", entity.TechnicalName);
            if (ExportProperty("Script", context))
            {
                if (entity.Script != null)
                {
                    writer.WriteAttributeString("Script", entity.Script);
                }
            }
            // Enums go through the context's XmlEnumConvert, whereas booleans and MddId go through
            // XmlConvert, so a flag such as ClassMethod is written as lowercase true or false.
            writer.WriteAttributeString("Kind", context.XmlEnumConvert.ToString(entity.Kind));
            if (ExportProperty("Note", context))
            {
                if (entity.Note != null)
                {
                    writer.WriteAttributeString("Note", entity.Note);
                }
            }
            writer.WriteAttributeString("ClassMethod", XmlConvert.ToString(entity.ClassMethod));
            writer.WriteAttributeString("Abstract", XmlConvert.ToString(entity.Abstract));
            writer.WriteAttributeString("Generic", XmlConvert.ToString(entity.Generic));
            writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
            writer.WriteAttributeString("IsPartial", XmlConvert.ToString(entity.IsPartial));
            writer.WriteAttributeString("IsPartialDefinition", XmlConvert.ToString(entity.IsPartialDefinition));
            writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
            writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
        }

        public override void WriteXmiReferenceAttributes(IMethod entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The reference is stored as the XMI id that the type exporter produces for the return
            // type, not as the entity itself; nothing is written when the reference is excluded or
            // ReturnType is null.
            if (ExportReferenceEntity(entity, "ReturnType", context))
            {
                if (entity.ReturnType != null)
                {
                    writer.WriteAttributeString("ReturnType", context.ITypeExportInstance.GetXmiId(entity.ReturnType, context));
                }
            }
        }

        /// <summary>
        /// A method has no file streams or nested object elements of its own here, so these
        /// overrides only forward to the element exporter.
        /// </summary>
        public override void WriteFileStreamReferences(IMethod entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IMethod entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IMethod entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(IMethod entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // The return type is marked through the exporter looked up by its runtime class,
            // because the identifier carries associatedEntity.GetType() rather than the declared
            // IType.
            EntityIdentifier associatedReturnTypeEntityIdentifier = GetAssociatedReturnTypeIdentifier(entity, context);
            if (associatedReturnTypeEntityIdentifier != null)
            {
                context.GetExporterInstance(associatedReturnTypeEntityIdentifier.Type).MarkForExport(associatedReturnTypeEntityIdentifier, context);
            }
        }

        public override void MarkChildren(IMethod entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(IMethod entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IMethod entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Returns null when the ReturnType reference is excluded from export or unset; otherwise
        /// builds an identifier from the return type's concrete class and its EntityManager
        /// identifier.
        /// </summary>
        private EntityIdentifier GetAssociatedReturnTypeIdentifier(IMethod entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ReturnType", context))
            {
                return null;
            }
            IType associatedEntity = entity.ReturnType;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }

        public override string GetCuid(IMethod entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns -1 when the method has no revision in the context's NHibernate session,
        /// otherwise the revision point id of the latest revision.
        /// </summary>
        public override long GetLastRevisionId(IMethod entity, ExportContext context)
        {
            IMethodRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.IMethodRevisionPointId;
            }
            else
            {
                return -1;
            }
        }
    }
}
