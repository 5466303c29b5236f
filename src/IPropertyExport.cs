/*
 * Writes property-value entities to XMI and marks their parents, references and child entities for
 * export. A property holds several typed value slots, and each is written only when ExportProperty
 * allows it and it is non-null. In MarkDependencies a property records itself as a marked child of
 * its Parent element under "AllProperties" and of the property type it is the default for under
 * "DefaultValue", setting HasParent. MarkChildren records ElementPropertyReferences children under
 * the name "ElementPropertyReferences", and WriteXmiObjectElements writes the marked children it
 * reads under that same name. Identifiers and the last revision id come from the property itself
 * rather than from another exporter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class IPropertyExport : EntityExportBase<IProperty, ExportContext>
    {
        /// <summary>
        /// Every value slot follows the same rule: ExportProperty must allow the name and the value
        /// must be non-null. The casts unwrap nullable values only after that null check. Bytes {1,
        /// 2, 3} become the Base64 text "AQID", and a double such as 0.5 is written as "0.5"
        /// regardless of culture.
        /// </summary>
        public override void WriteXmiValueAttributes(IProperty entity, XmlWriter writer, ExportContext context)
        {
            if (ExportProperty("ValueAsString", context))
            {
                if (entity.ValueAsString != null)
                {
                    writer.WriteAttributeString("ValueAsString", entity.ValueAsString);
                }
            }
            if (ExportProperty("ValueAsBool", context))
            {
                if (entity.ValueAsBool != null)
                {
                    writer.WriteAttributeString("ValueAsBool", XmlConvert.ToString((bool) entity.ValueAsBool));
                }
            }
            if (ExportProperty("ValueAsLong", context))
            {
                if (entity.ValueAsLong != null)
                {
                    writer.WriteAttributeString("ValueAsLong", XmlConvert.ToString((long) entity.ValueAsLong));
                }
            }
            if (ExportProperty("ValueAsDateTime", context))
            {
                if (entity.ValueAsDateTime != null)
                {
                    // Utc mode converts a local time to UTC before formatting, so the text ends
                    // with the UTC designator "Z".
                    writer.WriteAttributeString("ValueAsDateTime", XmlConvert.ToString((DateTime) entity.ValueAsDateTime, XmlDateTimeSerializationMode.Utc));
                }
            }
            if (ExportProperty("ValueAsByteArray", context))
            {
                if (entity.ValueAsByteArray != null)
                {
                    writer.WriteAttributeString("ValueAsByteArray", Convert.ToBase64String(entity.ValueAsByteArray));
                }
            }
            if (ExportProperty("ValueAsByteArrayName", context))
            {
                if (entity.ValueAsByteArrayName != null)
                {
                    writer.WriteAttributeString("ValueAsByteArrayName", entity.ValueAsByteArrayName);
                }
            }
            if (ExportProperty("ValueAsDouble", context))
            {
                if (entity.ValueAsDouble != null)
                {
                    writer.WriteAttributeString("ValueAsDouble", XmlConvert.ToString((double) entity.ValueAsDouble));
                }
            }
            if (ExportProperty("OriginalValueAsString", context))
            {
                if (entity.OriginalValueAsString != null)
                {
                    writer.WriteAttributeString("OriginalValueAsString", entity.OriginalValueAsString);
                }
            }
        }

        /// <summary>
        /// A property is built-in only when it is the default value of a property type that is
        /// itself built-in; the &amp;&amp; short-circuits, so a property with no such type returns
        /// false without reading IsBuildIn.
        /// </summary>
        public override bool IsBuildIn(IProperty entity, ExportContext context)
        {
             return entity.PropertyTypeWhereIAmDefault != null && entity.PropertyTypeWhereIAmDefault.IsBuildIn;
        }

        /// <summary>
        /// ValueAsReference is resolved through the IElement exporter and ValueAsEnumValue through
        /// the enum-value exporter, both gated and null-checked. PropertyType is written with
        /// neither a gate nor a null check.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IProperty entity, XmlWriter writer, ExportContext context)
        {
            if(ExportReferenceEntity(entity, "ValueAsReference", context))
            {
                if(entity.ValueAsReference != null)
                {
                    writer.WriteAttributeString("ValueAsReference", context.IElementExportInstance.GetXmiId(entity.ValueAsReference, context));
                }
            }
            if(ExportReferenceEntity(entity, "ValueAsEnumValue", context))
            {
                if(entity.ValueAsEnumValue != null)
                {
                    writer.WriteAttributeString("ValueAsEnumValue", context.IEnumPropertyTypeValueExportInstance.GetXmiId(entity.ValueAsEnumValue, context));
                }
            }
            writer.WriteAttributeString("PropertyType", context.IPropertyTypeExportInstance.GetXmiId(entity.PropertyType, context));
        }

        /// <summary>
        /// Properties contribute no file streams, so both file-stream overrides write nothing.
        /// </summary>
        public override void WriteFileStreamReferences(IProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(IProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Each marked child is written by the exporter for its runtime type, and that exporter
        /// receives the relation name "ElementPropertyReferences".
        /// </summary>
        public override void WriteXmiObjectElements(IProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            foreach (EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ElementPropertyReferences", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ElementPropertyReferences", writer, context);
            }
        }

        /// <summary>
        /// The two parent links are handled independently. A property that has both a Parent and a
        /// PropertyTypeWhereIAmDefault is recorded under both, once as "AllProperties" and once as
        /// "DefaultValue". Each parent is marked for export before the child is added to it.
        /// </summary>
        public override void MarkDependencies(IProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier parentIdentifier = GetParentParentIdentifier(entity, context);
            if(parentIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
                AddMarkedChildEntity(parentIdentifier, "AllProperties", entityIdentifier, context);
            }
            EntityIdentifier parentPropertyTypeWhereIAmDefaultIdentifier = GetParentPropertyTypeWhereIAmDefaultIdentifier(entity, context);
            if(parentPropertyTypeWhereIAmDefaultIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentPropertyTypeWhereIAmDefaultIdentifier.Type).MarkForExport(parentPropertyTypeWhereIAmDefaultIdentifier, context);
                AddMarkedChildEntity(parentPropertyTypeWhereIAmDefaultIdentifier, "DefaultValue", entityIdentifier, context);
            }
            // Referenced value entities are only marked, not recorded as parents, so they leave
            // HasParent unchanged.
            EntityIdentifier associatedValueAsReferenceIdentifier = GetAssociatedValueAsReferenceIdentifier(entity, context);
            if (associatedValueAsReferenceIdentifier != null)
            {
                context.GetExporterInstance(associatedValueAsReferenceIdentifier.Type).MarkForExport(associatedValueAsReferenceIdentifier, context);
            }
            EntityIdentifier associatedValueAsEnumValueIdentifier = GetAssociatedValueAsEnumValueIdentifier(entity, context);
            if (associatedValueAsEnumValueIdentifier != null)
            {
                context.GetExporterInstance(associatedValueAsEnumValueIdentifier.Type).MarkForExport(associatedValueAsEnumValueIdentifier, context);
            }
            // PropertyType is marked without any ExportReferenceEntity gate, matching
            // WriteXmiReferenceAttributes, which writes it unconditionally.
            EntityIdentifier associatedPropertyTypeIdentifier = GetAssociatedPropertyTypeIdentifier(entity, context);
            context.GetExporterInstance(associatedPropertyTypeIdentifier.Type).MarkForExport(associatedPropertyTypeIdentifier, context);
        }

        /// <summary>
        /// Children are marked with MarkForExportWithChildren, so each child's own subtree is
        /// marked too, and each child is then recorded against this property under
        /// "ElementPropertyReferences".
        /// </summary>
        public override void MarkChildren(IProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            foreach (EntityIdentifier childIdentifier in GetChildElementPropertyReferencesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ElementPropertyReferences", childIdentifier, context);
            }
        }

        /// <summary>
        /// All three identifiers are formatted from the entity's own Uuid, Ouid and Cuid through
        /// XmlConvert.
        /// </summary>
        public override string GetUuid(IProperty entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(IProperty entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(IProperty entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns an empty sequence when ExportChildEntities rejects the relation. The predicate
        /// accepts every child, so the only filter is context.IgnoreChildByExport, keyed by
        /// "IProperty.ElementPropertyReferences" and the child's Id. Results are gathered into a
        /// Collection, so the Where and the lookups run once here.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildElementPropertyReferencesIdentifiers(IProperty entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ElementPropertyReferences", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            Func<ElementPropertyReference, Boolean> childPredicate = childEntityInstance => true;
            Collection<EntityIdentifier> collection = new Collection<EntityIdentifier>();
            foreach (ElementPropertyReference childEntityInstance in entity.ElementPropertyReferences.Where(childPredicate))
            {
                if(context.IgnoreChildByExport("IProperty.ElementPropertyReferences", childEntityInstance.Id))
                {
                    continue;
                }
                EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                collection.Add(childIdentifier); 
            }
            return collection;
        }
        
        /// <summary>
        /// Returns the IPropertyRevisionPointId of the last revision from the context's NHibernate
        /// session, or -1 when there is no revision.
        /// </summary>
        public override long GetLastRevisionId(IProperty entity, ExportContext context)
        {
            IPropertyRevision diagrammableElementRevision = entity.GetLastRevision(context.NHibernateSession);
            if(diagrammableElementRevision != null)
            {
                return diagrammableElementRevision.IPropertyRevisionPointId;
            }
            return -1;
        }

        /// <summary>
        /// The parent helpers have no ExportReferenceEntity gate, so an existing Parent or
        /// PropertyTypeWhereIAmDefault is always followed.
        /// </summary>
        private static EntityIdentifier GetParentParentIdentifier(IProperty entity, ExportContext context)
        {
            IElement parent = entity.Parent;
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        private static EntityIdentifier GetParentPropertyTypeWhereIAmDefaultIdentifier(IProperty entity, ExportContext context)
        {
            IPropertyType parent = entity.PropertyTypeWhereIAmDefault;
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        /// <summary>
        /// Returns null when ExportReferenceEntity rejects "ValueAsReference" or the reference is
        /// empty; GetAssociatedValueAsEnumValueIdentifier below follows the same pattern for
        /// "ValueAsEnumValue".
        /// </summary>
        private EntityIdentifier GetAssociatedValueAsReferenceIdentifier(IProperty entity, ExportContext context)
        {
            if(!ExportReferenceEntity(entity, "ValueAsReference", context))
            {
                return null;
            }
            IElement associatedEntity = entity.ValueAsReference;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }

        private EntityIdentifier GetAssociatedValueAsEnumValueIdentifier(IProperty entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ValueAsEnumValue", context))
            {
                return null;
            }
            IEnumPropertyTypeValue associatedEntity = entity.ValueAsEnumValue;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }

        /// <summary>
        /// Ungated, and it returns null only when the property has no PropertyType.
        /// </summary>
        private EntityIdentifier GetAssociatedPropertyTypeIdentifier(IProperty entity, ExportContext context)
        {
            IPropertyType associatedEntity = entity.PropertyType;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }
    }
}
