/*
 * Exports enum property type values to XMI. It writes Name, Position and, if that property is
 * selected, the icon as Base64. A value counts as built-in whenever its parent property type does.
 * Marking a value for export also marks that parent and registers the value as the parent's
 * "Values" child. Reference, file stream, object element and child hooks write nothing, and the
 * revision id comes from the last revision, or -1 if there is none.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// XML export for IEnumPropertyTypeValue
    /// </summary>
    public class IEnumPropertyTypeValueExport : EntityExportBase<IEnumPropertyTypeValue, ExportContext>
    {
        /// <see cref="XmiExportImport.EntityExportBase.WriteXmiValueAttributes(object,XmlWriter,ExportContextBase)"/>
        public override void WriteXmiValueAttributes(IEnumPropertyTypeValue entity, XmlWriter writer, ExportContext context)
        {
                                //write attribute Name 
            writer.WriteAttributeString("Name", entity.Name);

                                //write attribute Position 
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));

                                //write attribute Icon 
            if (ExportProperty("Icon", context))
            {
                // The Icon attribute is left out when ExportProperty excludes it and also when the
                // entity has no icon, so readers must treat a missing attribute as either case.
                if (entity.Icon != null)
                {
                    // Base64 turns the binary icon into valid attribute text, so three bytes
                    // become four characters. An empty array gives an empty attribute rather than
                    // none.
                    writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
                }
            }

        }

        /// <see cref="XmiExportImport.EntityExportBase.IsBuildIn(object,ExportContext)"/>
        public override bool IsBuildIn(IEnumPropertyTypeValue entity, ExportContext context)
        {
            // A value has no built-in flag of its own and takes the flag of its containing
            // property type. Parent is used without a null check, so a parent is required here.
            IPropertyType container = entity.Parent;
            return container.IsBuildIn;
        }

        /// <see cref="XmiExportImport.EntityExportBase.WriteXmiReferenceAttributes(object,XmlWriter,ExportContextBase)"/>
        public override void WriteXmiReferenceAttributes(IEnumPropertyTypeValue entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <see cref="XmiExportImport.EntityExportBase.WriteFileStreamReferences(object,EntityIdentifier,XmlWriter,ExportContextBase)"/>
        public override void WriteFileStreamReferences(IEnumPropertyTypeValue entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <see cref="XmiExportImport.EntityExportBase.WriteFileStreams(object,EntityIdentifier,XmlWriter,ExportContextBase)"/>
        public override void WriteFileStreams(IEnumPropertyTypeValue entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <see cref="XmiExportImport.EntityExportBase.WriteXmiObjectElements(object,EntityIdentifier,XmlWriter,ExportContextBase)"/>
        public override void WriteXmiObjectElements(IEnumPropertyTypeValue entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <see cref="XmiExportImport.EntityExportBase.MarkDependencies(object,EntityIdentifier,ExportContextBase)"/>
        public override void MarkDependencies(IEnumPropertyTypeValue entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // This resolves to the containing enum property type, or null if the value has no
            // parent.
            EntityIdentifier parentParentIdentifier = GetParentParentIdentifier(entity, context);

                                //mark container for export
            entityIdentifier.HasParent = true;
            // The container has to be exported too, because the value is written as one of its
            // "Values" children. The identifier is dereferenced here, so this also requires a
            // parent.
            context.GetExporterInstance(parentParentIdentifier.Type).MarkForExport(parentParentIdentifier, context);

                        //child therefore mark parent element
            base.AddMarkedChildEntity(parentParentIdentifier, "Values", entityIdentifier, context);
        }

        /// <see cref="XmiExportImport.EntityExportBase.MarkChildren(object,EntityIdentifier,ExportContextBase)"/>
        public override void MarkChildren(IEnumPropertyTypeValue entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <see cref="XmiExportImport.EntityExportBase.GetUuid(object,ExportContextBase)"/>
        public override string GetUuid(IEnumPropertyTypeValue entity, ExportContext context)
        {
            // XmlConvert formats the value without regard to the current culture, so the same id
            // gives the same text on every machine.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <see cref="XmiExportImport.EntityExportBase.GetOuid(object,ExportContextBase)"/>
        public override string GetOuid(IEnumPropertyTypeValue entity, ExportContext context)
        {
            // XmlConvert formatting is culture-invariant here as well, matching GetUuid.
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <see cref="XmiExportImport.EntityExportBase.GetCuid(object,ExportContextBase)"/>
        public override string GetCuid(IEnumPropertyTypeValue entity, ExportContext context)
        {
            // XmlConvert formatting is culture-invariant here as well, matching GetUuid and
            // GetOuid.
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <see cref="XmiExportImport.EntityExportBase.GetLastRevisionId(object,ExportContextBase)"/>
        public override long GetLastRevisionId(IEnumPropertyTypeValue entity, ExportContext context)
        {
            // The latest revision is read through the export context's NHibernate session.
            IEnumPropertyTypeValueRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (entityRevision != null)
            {
                // The revision point id, not the revision's own id, identifies the last revision.
                return entityRevision.IEnumPropertyTypeValueRevisionPointId;
            }

            // -1 means no revision exists for this value.
            return -1;
        }

        /// <summary>
        /// Returns the identifier of the parent parent attribute element of entity if there is a parent.
        /// </summary>
        private static EntityIdentifier GetParentParentIdentifier(IEnumPropertyTypeValue entity, ExportContext context)
        {
            // The enum property type that contains the value is the one whose identifier is
            // needed.
            IEnumPropertyType containerAttribute = entity.Parent;
            if (containerAttribute != null)
            {
                // The runtime type is stored so that GetExporterInstance can pick the exporter for
                // the concrete class. The id comes from EntityManager using the same context.
                return new EntityIdentifier(containerAttribute.GetType(), EntityManager.GetIdentifier(containerAttribute, context));
            }

            // A value without a container gives null, and callers that dereference the result need
            // a parent to be present.
            return null;
        }
    }
} //namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
