/*
 * Exports a ClassExtendsRelationship to XMI by handing nearly every step to the exporter held in
 * context.IDependsRelationshipExportInstance, so the relationship is written like any depends
 * relationship. On top of that it adds the one reference this type owns, ClassExtensionPoint.
 * WriteXmiReferenceAttributes writes that reference as an XMI id, and MarkDependencies marks the
 * referenced entity for export through the exporter registered for its runtime type. Both paths
 * apply the same ExportReferenceEntity gate and null check, so the id written and the entity
 * marked stay consistent.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ClassExtendsRelationshipExport : EntityExportBase<ClassExtendsRelationship, ExportContext>
    {
        public override void WriteXmiValueAttributes(ClassExtendsRelationship entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <summary>
        /// The shared relationship attributes are written first, and ClassExtensionPoint is added
        /// to the same open start tag after them. The gate and null check here mirror
        /// GetAssociatedClassExtensionPointIdentifier. Keep the two in step so that the reference
        /// written here and the entity marked for export there match.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ClassExtendsRelationship entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            if (ExportReferenceEntity(entity, RoleProperty.ClassExtendsRelationship.ClassExtensionPoint, context))
            {
                var associatedType = entity.ClassExtensionPoint;
                if (associatedType != null)
                {
                    writer.WriteAttributeString(RoleProperty.ClassExtendsRelationship.ClassExtensionPoint, context.ClassExtensionPointExportInstance.GetXmiId(entity.ClassExtensionPoint, context));
                }
            }
        }

        public override void WriteFileStreamReferences(ClassExtendsRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ClassExtendsRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ClassExtendsRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(ClassExtendsRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // A null result means ExportReferenceEntity excluded the reference or the relationship
            // has no extension point, and then nothing beyond the shared dependencies is marked.
            var classExtends = GetAssociatedClassExtensionPointIdentifier(entity, context);
            if (classExtends != null)
            {
                // The exporter is chosen by the concrete type stored in the identifier, not by the
                // declared type of ClassExtensionPoint.
                context.GetExporterInstance(classExtends.Type).MarkForExport(classExtends, context);
            }
        }

        public override void MarkChildren(ClassExtendsRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ClassExtendsRelationship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ClassExtendsRelationship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Builds the identifier from the extension point's runtime type and the id EntityManager
        /// gives it in this context. Returns null when the reference is excluded from the export or
        /// is unset.
        /// </summary>
        EntityIdentifier GetAssociatedClassExtensionPointIdentifier(ClassExtendsRelationship entity, ExportContext context)
        {
            if (ExportReferenceEntity(entity, RoleProperty.ClassExtendsRelationship.ClassExtensionPoint, context))
            {
                var type = entity.ClassExtensionPoint;

                if (type != null)
                {
                    return new EntityIdentifier(type.GetType(), EntityManager.GetIdentifier(type, context));
                }
            }

            return null;
        }

        public override string GetCuid(ClassExtendsRelationship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Reads the newest revision through the context's NHibernate session and returns its
        /// revision point id. A relationship with no revision yields the sentinel -1L instead.
        /// </summary>
        public override long GetLastRevisionId(ClassExtendsRelationship entity, ExportContext context)
        {
            var classExtendsRelationshipRevision = entity.GetLastRevision(context.NHibernateSession);

            if (classExtendsRelationshipRevision != null)
            {
                return classExtendsRelationshipRevision.ClassExtendsRelationshipRevisionPointId;
            }

            return -1L;
        }
    }
}
