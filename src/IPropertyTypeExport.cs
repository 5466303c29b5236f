/*
 * Exports a property type to XMI as a child of its parent stereotype, with its default value
 * nested as a child element and five optional references to other entities. Marking runs in two
 * passes that feed writing: MarkDependencies marks the parent and registers this entity under the
 * parent's "PropertyTypes" list, and it also marks each referenced entity. MarkChildren marks the
 * DefaultValue and records it with AddMarkedChildEntity. WriteXmiObjectElements later finds that
 * recorded child through GetMarkedChildIdentifier, so the default value is written only if
 * MarkChildren ran first. Unlike method export, attributes and ids come straight from the entity
 * instead of through an element exporter.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class IPropertyTypeExport : EntityExportBase<IPropertyType, ExportContext>
    {
        /// <summary>
        /// Built-in status is read directly from the entity's own IsBuildIn flag.
        /// </summary>
        public override bool IsBuildIn(IPropertyType entity, ExportContext context)
        {
            return entity.IsBuildIn;
        }

        /// <summary>
        /// Name, Type, the two flags and the three format enums are written unconditionally; enums
        /// use XmlEnumConvert and booleans use XmlConvert, giving lowercase true or false.
        /// </summary>
        public override void WriteXmiValueAttributes(IPropertyType entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("Type", context.XmlEnumConvert.ToString(entity.Type));
            writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
            writer.WriteAttributeString("IsBuildIn", XmlConvert.ToString(entity.IsBuildIn));
            writer.WriteAttributeString("Cardinality", context.XmlEnumConvert.ToString(entity.Cardinality));
            writer.WriteAttributeString("ByteArrayFormat", context.XmlEnumConvert.ToString(entity.ByteArrayFormat));
            writer.WriteAttributeString("LargeTextFormat", context.XmlEnumConvert.ToString(entity.LargeTextFormat));

            // The two free-text settings are optional: each is written only when ExportProperty
            // allows it and the value is non-null, so an empty string is still written but null is
            // not.
            if (ExportProperty("FormulaConfiguration", context))
            {
                if (entity.FormulaConfiguration != null)
                {
                    writer.WriteAttributeString("FormulaConfiguration", entity.FormulaConfiguration);
                }
            }

            if (ExportProperty("Description", context))
            {
                if (entity.Description != null)
                {
                    writer.WriteAttributeString("Description", entity.Description);
                }
            }
        }

        /// <summary>
        /// Each reference is written as the XMI id from the exporter of the referenced kind, and
        /// only when ExportReferenceEntity allows it and the target is non-null; these are the same
        /// checks the GetAssociated…Identifier helpers use when marking.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IPropertyType entity, XmlWriter writer, ExportContext context)
        {
            if (ExportReferenceEntity(entity, "InversePropertyType", context))
            {
                if (entity.InversePropertyType != null)
                {
                    // Both InversePropertyType and PropertyType point to other property types, so
                    // their ids come from the property type exporter held in the context.
                    writer.WriteAttributeString("InversePropertyType", context.IPropertyTypeExportInstance.GetXmiId(entity.InversePropertyType, context));
                }
            }
            if (ExportReferenceEntity(entity, "PropertyType", context))
            {
                if (entity.PropertyType != null)
                {
                    writer.WriteAttributeString("PropertyType", context.IPropertyTypeExportInstance.GetXmiId(entity.PropertyType, context));
                }
            }
            if (ExportReferenceEntity(entity, "AcceptedStereoType", context))
            {
                if (entity.AcceptedStereoType != null)
                {
                    writer.WriteAttributeString("AcceptedStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.AcceptedStereoType, context));
                }
            }
            if (ExportReferenceEntity(entity, "ContextProject", context))
            {
                if (entity.ContextProject != null)
                {
                    writer.WriteAttributeString("ContextProject", context.ProjectExportInstance.GetXmiId(entity.ContextProject, context));
                }
            }
            if (ExportReferenceEntity(entity, "ContextOrganization", context))
            {
                if (entity.ContextOrganization != null)
                {
                    writer.WriteAttributeString("ContextOrganization", context.OrganizationExportInstance.GetXmiId(entity.ContextOrganization, context));
                }
            }
        }

        /// <summary>
        /// Property types carry no file streams, so both file-stream hooks deliberately write
        /// nothing.
        /// </summary>
        public override void WriteFileStreamReferences(IPropertyType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(IPropertyType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Only a DefaultValue that MarkChildren recorded is written; the child's own exporter,
        /// chosen by its runtime class, emits it under the "DefaultValue" role.
        /// </summary>
        public override void WriteXmiObjectElements(IPropertyType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            EntityIdentifier childEntityIdentifier = GetMarkedChildIdentifier(entityIdentifier, "DefaultValue", context);
            if (childEntityIdentifier != null)
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "DefaultValue", writer, context);
            }
        }

        /// <summary>
        /// Order matters here: the parent is marked and this entity is registered as one of its
        /// PropertyTypes before any referenced entities are marked.
        /// </summary>
        public override void MarkDependencies(IPropertyType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The entity's Parent must be set at this point, because parentIdentifier.Type is read
            // without a null check.
            EntityIdentifier parentIdentifier = GetParentParentIdentifier(entity, context);
            // Setting HasParent on this identifier records that the property type is exported
            // under its parent stereotype.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
            AddMarkedChildEntity(parentIdentifier, "PropertyTypes", entityIdentifier, context);
            // Each reference below is marked with MarkForExport only when its helper returns an
            // identifier, that is, when the reference is allowed and set; for example, a null
            // AcceptedStereoType is skipped.
            EntityIdentifier associatedInversePropertyTypeEntityIdentifier = GetAssociatedInversePropertyTypeIdentifier(entity, context);
            if (associatedInversePropertyTypeEntityIdentifier != null)
            {
                context.GetExporterInstance(associatedInversePropertyTypeEntityIdentifier.Type).MarkForExport(associatedInversePropertyTypeEntityIdentifier, context);
            }
            EntityIdentifier associatedPropertyTypeEntityIdentifier = GetAssociatedPropertyTypeIdentifier(entity, context);
            if (associatedPropertyTypeEntityIdentifier != null)
            {
                context.GetExporterInstance(associatedPropertyTypeEntityIdentifier.Type).MarkForExport(associatedPropertyTypeEntityIdentifier, context);
            }
            EntityIdentifier associatedAcceptedStereoTypeEntityIdentifier = GetAssociatedAcceptedStereoTypeIdentifier(entity, context);
            if (associatedAcceptedStereoTypeEntityIdentifier != null)
            {
                context.GetExporterInstance(associatedAcceptedStereoTypeEntityIdentifier.Type).MarkForExport(associatedAcceptedStereoTypeEntityIdentifier, context);
            }
            EntityIdentifier associatedContextProjectEntityIdentifier = GetAssociatedContextProjectIdentifier(entity, context);
            if (associatedContextProjectEntityIdentifier != null)
            {
                context.GetExporterInstance(associatedContextProjectEntityIdentifier.Type).MarkForExport(associatedContextProjectEntityIdentifier, context);
            }
            EntityIdentifier associatedContextOrganizationEntityIdentifier = GetAssociatedContextOrganizationIdentifier(entity, context);
            if (associatedContextOrganizationEntityIdentifier != null)
            {
                context.GetExporterInstance(associatedContextOrganizationEntityIdentifier.Type).MarkForExport(associatedContextOrganizationEntityIdentifier, context);
            }
        }

        /// <summary>
        /// This overload loads the property type by id through EntityManager and returns its
        /// DefaultValue identifier without consulting ExportChildEntity.
        /// </summary>
        private static EntityIdentifier GetChildDefaultValueIdentifier(object entityId, ExportContext context)
        {
            IProperty childEntity = EntityManager.Load<IPropertyType>(entityId, context).DefaultValue;
            if (childEntity != null)
            {
                return new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The default value is marked with MarkForExportWithChildren, unlike references, which use
        /// MarkForExport, and is then recorded under "DefaultValue" so that WriteXmiObjectElements
        /// can find it.
        /// </summary>
        public override void MarkChildren(IPropertyType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // With an IPropertyType argument, overload resolution picks the instance
            // GetChildDefaultValueIdentifier(IPropertyType, ...) over the static object overload
            // because it is more specific, so the ExportChildEntity check applies.
            EntityIdentifier childEntityIdentifier = GetChildDefaultValueIdentifier(entity, context);
            if (childEntityIdentifier != null)
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "DefaultValue", childEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are formatted from the entity's own fields with XmlConvert rather
        /// than computed by another exporter.
        /// </summary>
        public override string GetUuid(IPropertyType entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(IPropertyType entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(IPropertyType entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns -1 when no revision exists in the context's NHibernate session, otherwise the
        /// latest revision's point id.
        /// </summary>
        public override long GetLastRevisionId(IPropertyType entity, ExportContext context)
        {
            IPropertyTypeRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.IPropertyTypeRevisionPointId;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns null when the DefaultValue child is excluded by ExportChildEntity or is absent;
        /// otherwise identifies it by its concrete class and its EntityManager identifier.
        /// </summary>
        private EntityIdentifier GetChildDefaultValueIdentifier(IPropertyType entity, ExportContext context)
        {
            if (!ExportChildEntity(entity, "DefaultValue", context))
            {
                return null;
            }
            IProperty childEntity = entity.DefaultValue;
            if (childEntity != null)
            {
                return new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The parent is resolved without any export check, because a property type is always
        /// exported under its stereotype; it returns null only when Parent is null.
        /// </summary>
        private static EntityIdentifier GetParentParentIdentifier(IPropertyType entity, ExportContext context)
        {
            IStereoType associatedEntity = entity.Parent;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Each GetAssociated…Identifier helper follows one pattern: null when
        /// ExportReferenceEntity excludes the reference or the target is null, otherwise an
        /// identifier built from the target's runtime class and its EntityManager identifier.
        /// </summary>
        private EntityIdentifier GetAssociatedInversePropertyTypeIdentifier(IPropertyType entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "InversePropertyType", context))
            {
                return null;
            }
            IPropertyType associatedEntity = entity.InversePropertyType;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
            {
                return null;
            }
        }

        private EntityIdentifier GetAssociatedPropertyTypeIdentifier(IPropertyType entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "PropertyType", context))
            {
                return null;
            }
            IPropertyType associatedEntity = entity.PropertyType;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
            {
                return null;
            }
        }

        private EntityIdentifier GetAssociatedAcceptedStereoTypeIdentifier(IPropertyType entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "AcceptedStereoType", context))
            {
                return null;
            }
            IStereoType associatedEntity = entity.AcceptedStereoType;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Project and organization references use the Entities-qualified type names, but they
        /// follow the same pattern as the helpers above.
        /// </summary>
        private EntityIdentifier GetAssociatedContextProjectIdentifier(IPropertyType entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ContextProject", context))
            {
                return null;
            }
            Entities.Project associatedEntity = entity.ContextProject;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
            {
                return null;
            }
        }

        private EntityIdentifier GetAssociatedContextOrganizationIdentifier(IPropertyType entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ContextOrganization", context))
            {
                return null;
            }
            Entities.Organization associatedEntity = entity.ContextOrganization;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            else
            {
                return null;
            }
        }
    }
}
