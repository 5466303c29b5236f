/*
 * Writes one CustomizedViewAttribute as XMI attributes and marks the entities it depends on so
 * that they are exported with it. Plain values are written in WriteXmiValueAttributes. The
 * stereotype property type and the view type path are written as XMI ids, taken from the exporters
 * the context holds for those types. MarkDependencies marks the owning CustomizedViewType and
 * files this attribute in that parent's "CustomizedViewAttributes" child list, so the attribute is
 * written inside its parent. It also marks the referenced property type and path, and the path's
 * own exporter then marks that path's parents in turn. The attribute has no children, file streams
 * or nested elements, so those overrides write nothing.
 */
using System;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    // Erweitert die Basisklasse für den XMI-Export von CustomizedViewAttribute-Objekten.
    public class CustomizedViewAttributeExport : EntityExportBase<CustomizedViewAttribute, ExportContext>
    {
        public override void WriteXmiValueAttributes(CustomizedViewAttribute entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("DisplayName", entity.DisplayName);

            // An optional value has to pass two gates: the context must allow the property, and
            // the value must be set. If either gate fails, the attribute is left out entirely
            // rather than written empty.
            if (ExportProperty("AttributeUuid", context))
            {
                if (entity.AttributeUuid != null)
                {
                    // The cast unwraps the nullable Guid, which the check above guarantees holds a
                    // value. XmlConvert writes it in the standard hyphenated text form.
                    writer.WriteAttributeString("AttributeUuid", XmlConvert.ToString((Guid)entity.AttributeUuid));
                }
            };

            writer.WriteAttributeString("CustomizedAttributeUuid", XmlConvert.ToString(entity.CustomizedAttributeUuid));
            // Enum values go through the context's XmlEnumConvert rather than XmlConvert, so their
            // text is whatever that converter produces.
            writer.WriteAttributeString("AttributeKind", context.XmlEnumConvert.ToString(entity.AttributeKind));
            // Position is always written; for example, a Position of 3 becomes "3".
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));

            if (ExportProperty("SortIndex", context))
            {
                if (entity.SortIndex != null)
                {
                    // This uses the same two gates as AttributeUuid, and the cast unwraps the
                    // nullable short. A SortIndex of 5 is written as "5", while an unset SortIndex
                    // produces no attribute.
                    writer.WriteAttributeString("SortIndex", XmlConvert.ToString((Int16)entity.SortIndex));
                }
            };

            writer.WriteAttributeString("SortOrder", context.XmlEnumConvert.ToString(entity.SortOrder));
            writer.WriteAttributeString("DateTimeFormat", context.XmlEnumConvert.ToString(entity.DateTimeFormat));


            if (ExportProperty("CalculatedPropertyFullTypeName", context))
            {
                if (entity.CalculatedPropertyFullTypeName != null)
                {
                    writer.WriteAttributeString("CalculatedPropertyFullTypeName", entity.CalculatedPropertyFullTypeName);
                }
            };

            // XmlConvert writes booleans in XML Schema form, as lowercase "true" or "false".
            writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
        }

        public override void WriteXmiReferenceAttributes(CustomizedViewAttribute entity, XmlWriter writer, ExportContext context)
        {
            // A reference is written only when ExportReferenceEntity allows it for this entity and
            // the reference is set. The value is the XMI id from the referenced type's exporter,
            // not a Guid.
            if (ExportReferenceEntity(entity, "StereoTypePropertyType", context))
            {
                if (entity.StereoTypePropertyType != null)
                {
                    writer.WriteAttributeString("StereoTypePropertyType", context.IPropertyTypeExportInstance.GetXmiId(entity.StereoTypePropertyType, context));
                }
            }

            if (ExportReferenceEntity(entity, "CustomizedViewTypePath", context))
            {
                if (entity.CustomizedViewTypePath != null)
                {
                    writer.WriteAttributeString("CustomizedViewTypePath", context.CustomizedViewTypePathExportInstance.GetXmiId(entity.CustomizedViewTypePath, context));
                }
            }
        }


        /// <summary>
        /// The attribute carries no file streams, nested elements or children, so this override and
        /// the empty ones after it write and mark nothing.
        /// </summary>
        public override void WriteFileStreamReferences(CustomizedViewAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(CustomizedViewAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(CustomizedViewAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(CustomizedViewAttribute entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Finds the owning CustomizedViewType. HasParent records that this entity is written
            // under that parent rather than on its own.
            EntityIdentifier parentCustomizedViewTypeIdentifier = GetParentCustomizedViewTypeIdentifier(entity, context);
            entityIdentifier.HasParent = true;

            // Marks the parent through the exporter picked by its runtime type. The next line then
            // files this attribute in the parent's "CustomizedViewAttributes" list, so it is
            // written as part of that parent.
            context.GetExporterInstance(parentCustomizedViewTypeIdentifier.Type).MarkForExport(parentCustomizedViewTypeIdentifier, context);
            AddMarkedChildEntity(parentCustomizedViewTypeIdentifier, "CustomizedViewAttributes", entityIdentifier, context);

            // Each helper returns null when its reference is unset or excluded by
            // ExportReferenceEntity, and in that case nothing is marked. Because the same check
            // gates WriteXmiReferenceAttributes, every reference id written there has its target
            // marked here.
            EntityIdentifier associatedStereoTypePropertyTypeIdentifier = GetAssociatedStereoTypePropertyTypeIdentifier(entity, context);
            if (associatedStereoTypePropertyTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedStereoTypePropertyTypeIdentifier.Type).MarkForExport(associatedStereoTypePropertyTypeIdentifier, context);
            }
            EntityIdentifier associatedCustomizedViewTypePathIdentifier = GetAssociatedCustomizedViewTypePathIdentifier(entity, context);
            if (associatedCustomizedViewTypePathIdentifier != null)
            {
                context.GetExporterInstance(associatedCustomizedViewTypePathIdentifier.Type).MarkForExport(associatedCustomizedViewTypePathIdentifier, context);
            }
        }


        public override void MarkChildren(CustomizedViewAttribute entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }


        public override string GetUuid(CustomizedViewAttribute entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }


        public override string GetOuid(CustomizedViewAttribute entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }


        public override string GetCuid(CustomizedViewAttribute entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(CustomizedViewAttribute entity, ExportContext context)
        {
            // Looks up the newest revision through the NHibernate session. The value -1 stands for
            // "no revision found".
            CustomizedViewAttributeRevision customizedViewAttributeRevision    = CustomizedViewAttributeRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (customizedViewAttributeRevision != null)
            {
                return customizedViewAttributeRevision.CustomizedViewAttributeRevisionPointId;
            }

            // RevisionId nicht gefunden
            return -1;
        }

        private static EntityIdentifier GetParentCustomizedViewTypeIdentifier(CustomizedViewAttribute entity, ExportContext context)
        {
            CustomizedViewType parent = entity.CustomizedViewType;
            if (parent != null)
            {
                // The identifier pairs the runtime type, which GetExporterInstance uses to choose
                // an exporter, with the id that EntityManager gives for the parent. The method
                // returns null when the attribute has no owning view type.
                EntityIdentifier retVal = new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
                return retVal;
            }

            return null;
        }


        private EntityIdentifier GetAssociatedStereoTypePropertyTypeIdentifier(CustomizedViewAttribute entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "StereoTypePropertyType", context))
            {
                return null;
            }
            IPropertyType associate = entity.StereoTypePropertyType;
            // The same gate as the reference writer applies here, so an excluded or unset property
            // type yields null.
            return associate != null ? new EntityIdentifier(associate.GetType(), EntityManager.GetIdentifier(associate, context)) : null;
        }

        private EntityIdentifier GetAssociatedCustomizedViewTypePathIdentifier(CustomizedViewAttribute entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "CustomizedViewTypePath", context))
            {
                return null;
            }
            CustomizedViewTypePath associate = entity.CustomizedViewTypePath;
            return associate != null ? new EntityIdentifier(associate.GetType(), EntityManager.GetIdentifier(associate, context)) : null;
        }
    }
}
