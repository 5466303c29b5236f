/*
 * Exports a CustomizedViewType entity to XMI in two phases, marking and writing. In the marking
 * phase, MarkDependencies flags the referenced context element and the two stereotypes for export.
 * MarkChildren flags each kept path and attribute child together with its own children, and
 * records it under a role name. In the writing phase, the value and reference attributes are
 * written, then WriteXmiObjectElements writes the children recorded under those same role names.
 * Each overridden step first hands the entity to context.IElementExportInstance, so the shared
 * element part is handled before the type-specific part.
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
    /// <summary>
    /// The generic arguments fix the entity type to CustomizedViewType and the context to
    /// ExportContext for the overrides below; MarkAdditionalDependencies is the one override that
    /// receives the wider ExportContextBase.
    /// </summary>
    public class CustomizedViewTypeExport : EntityExportBase<CustomizedViewType, ExportContext>
    {
        /// <summary>
        /// Writes the XML value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiValueAttributes(CustomizedViewType entity, XmlWriter writer, ExportContext context)
        {
            // The element exporter writes its attributes first, so this type's own attributes
            // follow them on the same element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Both UUIDs are written unconditionally, with no ExportProperty switch and no null
            // check.
            writer.WriteAttributeString("ViewUuid", XmlConvert.ToString(entity.ViewUuid));
            writer.WriteAttributeString("CustomizedViewUuid", XmlConvert.ToString(entity.CustomizedViewUuid));

            // An optional attribute is written only when the property is switched on for this
            // export and the value is set, so a missing attribute in the output may mean either
            // case.
            if (ExportProperty("Filter", context) && entity.Filter != null)
            {
                // The text is passed as is; XmlWriter escapes characters such as < and & in
                // attribute values.
                writer.WriteAttributeString("Filter", entity.Filter);
            }

            // Both enum values are always written, turned into text by the context's enum
            // converter rather than by the enum's own ToString.
            writer.WriteAttributeString("WorkloadUnit", context.XmlEnumConvert.ToString(entity.WorkloadUnit));
            writer.WriteAttributeString("TimeUnit", context.XmlEnumConvert.ToString(entity.TimeUnit));

            // AdditionalSettings and ContextMenuConfiguration below follow the same
            // switch-and-null rule as Filter.
            if (ExportProperty("AdditionalSettings", context) && entity.AdditionalSettings != null)
            {
                writer.WriteAttributeString("AdditionalSettings", entity.AdditionalSettings);
            }

            if (ExportProperty("ContextMenuConfiguration", context) && entity.ContextMenuConfiguration != null)
            {
                writer.WriteAttributeString("ContextMenuConfiguration", entity.ContextMenuConfiguration);
            }

            // Icon is binary, so Base64 keeps it inside a text attribute; for example, the bytes
            // 1, 2, 3 become "AQID".
            if (ExportProperty("Icon", context) && entity.Icon != null)
            {
                writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
            }
        }

        /// <summary>
        /// Writes the XML reference attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiReferenceAttributes(CustomizedViewType entity, XmlWriter writer, ExportContext context)
        {
            // References are written as XMI ids rather than embedded objects, and the element
            // exporter's reference attributes come first.
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // The same ExportReferenceEntity switch gates marking through
            // GetAssociatedContextElementIdentifier, so an id is written only for a target the
            // marking phase could also have flagged.
            if (ExportReferenceEntity(entity, "ContextElement", context) && entity.ContextElement != null)
            {
                // The context element's id is taken from the element exporter, while the two
                // stereotype ids below come from the stereotype exporter.
                writer.WriteAttributeString("ContextElement", context.IElementExportInstance.GetXmiId(entity.ContextElement, context));
            }
            if (ExportReferenceEntity(entity, "SourceContextElementStereoType", context) && entity.SourceContextElementStereoType != null)
            {
                writer.WriteAttributeString("SourceContextElementStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.SourceContextElementStereoType, context));
            }
            if (ExportReferenceEntity(entity, "TargetContextElementStereoType", context) && entity.TargetContextElementStereoType != null)
            {
                writer.WriteAttributeString("TargetContextElementStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.TargetContextElementStereoType, context));
            }
        }

        /// <summary>
        /// Writes the file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreamReferences(CustomizedViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Adds nothing of its own; file stream references come only from the element exporter.
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

        }

        /// <summary>
        /// Writes the file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreams(CustomizedViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Likewise, only the element exporter's file streams are written for this type.
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

        }

        /// <summary>
        /// Writes the XML object elements.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiObjectElements(CustomizedViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // The element exporter's nested elements come first, then the paths, then the
            // attributes, each written by the exporter for the child's own type.
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            {
                // Only children recorded under "CustomizedViewTypePaths" in MarkChildren are found
                // here, so this role string must match the one passed to AddMarkedChildEntity
                // there.
                foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "CustomizedViewTypePaths", context))
                {
                    // The role name is passed on to the child's exporter along with the same
                    // writer.
                    context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "CustomizedViewTypePaths", writer, context);
                }
            }

            {
                // Same pairing for attributes: this role string must stay identical to the one
                // used in MarkChildren.
                foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "CustomizedViewAttributes", context))
                {
                    context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "CustomizedViewAttributes", writer, context);
                }
            }

        }

        /// <summary>
        /// Marks the dependencies.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void MarkDependencies(CustomizedViewType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // After the element exporter marks its own dependencies, each of the three references
            // is marked when its helper returns an identifier.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            {
                // The helper returns null both when the reference is switched off for this export
                // and when the entity has none, so either case skips marking.
                EntityIdentifier associatedContextElementIdentifier = GetAssociatedContextElementIdentifier(entity, context);
                if (associatedContextElementIdentifier != null)
                {
                    // The exporter is looked up by the identifier's Type, which the helper took
                    // from the referenced instance's runtime type.
                    context.GetExporterInstance(associatedContextElementIdentifier.Type).MarkForExport(associatedContextElementIdentifier, context);
                }
            }
            {
                // Source and target stereotypes follow the same null-or-mark pattern; the three
                // references are independent, so one missing reference does not stop the others.
                EntityIdentifier associatedSourceContextElementStereoTypeIdentifier = GetAssociatedSourceContextElementStereoTypeIdentifier(entity, context);
                if (associatedSourceContextElementStereoTypeIdentifier != null)
                {
                    context.GetExporterInstance(associatedSourceContextElementStereoTypeIdentifier.Type).MarkForExport(associatedSourceContextElementStereoTypeIdentifier, context);
                }
            }
            {
                EntityIdentifier associatedTargetContextElementStereoTypeIdentifier = GetAssociatedTargetContextElementStereoTypeIdentifier(entity, context);
                if (associatedTargetContextElementStereoTypeIdentifier != null)
                {
                    context.GetExporterInstance(associatedTargetContextElementStereoTypeIdentifier.Type).MarkForExport(associatedTargetContextElementStereoTypeIdentifier, context);
                }
            }
        }

        /// <summary>
        /// Marks the children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void MarkChildren(CustomizedViewType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Children are marked together with their own children, so whole subtrees under this
            // view type are pulled into the export.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

            {
                // Paths excluded by the export switch or by the per-child ignore list never reach
                // this loop.
                foreach (EntityIdentifier childEntityIdentifier in GetChildCustomizedViewTypePathsIdentifiers(entity, context))
                {
                    context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);

                    // Add to marked entity dictionary to be referenced later as parent.
                    AddMarkedChildEntity(entityIdentifier, "CustomizedViewTypePaths", childEntityIdentifier, context);
                }
            }

            {
                // Attributes are handled exactly like paths but recorded under their own role
                // name, which WriteXmiObjectElements uses to find them.
                foreach (EntityIdentifier childEntityIdentifier in GetChildCustomizedViewAttributesIdentifiers(entity, context))
                {
                    context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);

                    // Add to marked entity dictionary to be referenced later as parent.
                    AddMarkedChildEntity(entityIdentifier, "CustomizedViewAttributes", childEntityIdentifier, context);
                }
            }

        }

        /// <summary>
        /// Gets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The UUID as string.</returns>
        public override string GetUuid(CustomizedViewType entity, ExportContext context)
        {
            // UUID, OUID and CUID all come from the element exporter, so this type adds no
            // identity strings of its own.
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the OUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The OUID as string.</returns>
        public override string GetOuid(CustomizedViewType entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the CUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The CUID as string.</returns>
        public override string GetCuid(CustomizedViewType entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the last revision identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The identifier as long.
        /// </returns>
        public override long GetLastRevisionId(CustomizedViewType entity, ExportContext context)
        {
            // The revision is read through the context's NHibernate session.
            var lastCustomizedViewTypeRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastCustomizedViewTypeRevision != null)
            {
                return lastCustomizedViewTypeRevision.CustomizedViewTypeRevisionPointId;
            }

            // -1 is returned when GetLastRevision yields null, meaning no revision point id is
            // available for the entity.
            return -1L;
        }

        /// <summary>
        /// Returns an empty sequence when child export is off for this role; otherwise it returns
        /// every path whose Id is not on the ignore list under
        /// "CustomizedViewType.CustomizedViewTypePaths".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildCustomizedViewTypePathsIdentifiers(CustomizedViewType entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "CustomizedViewTypePaths", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // The filter accepts every child, so selection rests only on the export switch above
            // and the ignore check in the loop.
            bool childEntityFilter(CustomizedViewTypePath childEntityInstance)
            {
                return true;
            }
            // Identifiers go into a new collection, so the result is fixed when the method returns
            // rather than being re-evaluated from entity.CustomizedViewTypePaths.
            var childEntityIdentifiers = new Collection<EntityIdentifier>();

            foreach (CustomizedViewTypePath childEntityInstance in entity.CustomizedViewTypePaths.Where(childEntityFilter))
            {
                // The ignore key joins the owning type and collection name, and the check uses the
                // child's Id, not its export identifier.
                if (!context.IgnoreChildByExport("CustomizedViewType.CustomizedViewTypePaths", childEntityInstance.Id))
                {
                    // The identifier carries the child's runtime type, which MarkChildren later
                    // uses to pick the exporter.
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntityIdentifiers.Add(childEntityIdentifier);
                }
            }

            return childEntityIdentifiers;
        }

        /// <summary>
        /// Same selection as for paths, applied to CustomizedViewAttributes with the key
        /// "CustomizedViewType.CustomizedViewAttributes".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildCustomizedViewAttributesIdentifiers(CustomizedViewType entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "CustomizedViewAttributes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            bool childEntityFilter(CustomizedViewAttribute childEntityInstance)
            {
                return true;
            }
            var childEntityIdentifiers = new Collection<EntityIdentifier>();

            foreach (CustomizedViewAttribute childEntityInstance in entity.CustomizedViewAttributes.Where(childEntityFilter))
            {
                if (!context.IgnoreChildByExport("CustomizedViewType.CustomizedViewAttributes", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntityIdentifiers.Add(childEntityIdentifier);
                }
            }

            return childEntityIdentifiers;
        }

        /// <summary>
        /// Returns null when the ContextElement reference is switched off for this export or unset.
        /// Otherwise it returns an identifier built from the element's runtime type and
        /// EntityManager's identifier for it.
        /// </summary>
        private EntityIdentifier GetAssociatedContextElementIdentifier(CustomizedViewType entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ContextElement", context))
            {
                return null;
            }

            var instance = entity.ContextElement;
            if (instance != null)
            {
                return new EntityIdentifier(instance.GetType(), EntityManager.GetIdentifier(instance, context));
            }

            return null;
        }

        /// <summary>
        /// For the four listed export types the method returns at once; for any other export type
        /// ForceChildExport is called for this entity.
        /// </summary>
        public override void MarkAdditionalDependencies(CustomizedViewType entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            if (context.ExportType == ExportType.Complete || context.ExportType == ExportType.TransferAll || context.ExportType == ExportType.CompleteObjectNetworkWithResources || context.ExportType == ExportType.CompleteObjectNetworkWithoutResources)
            {
                return;
            }

            ForceChildExport(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Same pattern as GetAssociatedContextElementIdentifier, gated by the
        /// "SourceContextElementStereoType" switch.
        /// </summary>
        private EntityIdentifier GetAssociatedSourceContextElementStereoTypeIdentifier(CustomizedViewType entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "SourceContextElementStereoType", context))
            {
                return null;
            }

            var instance = entity.SourceContextElementStereoType;
            if (instance != null)
            {
                return new EntityIdentifier(instance.GetType(), EntityManager.GetIdentifier(instance, context));
            }

            return null;
        }

        /// <summary>
        /// Same pattern again, gated by the "TargetContextElementStereoType" switch.
        /// </summary>
        private EntityIdentifier GetAssociatedTargetContextElementStereoTypeIdentifier(CustomizedViewType entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "TargetContextElementStereoType", context))
            {
                return null;
            }

            var instance = entity.TargetContextElementStereoType;
            if (instance != null)
            {
                return new EntityIdentifier(instance.GetType(), EntityManager.GetIdentifier(instance, context));
            }

            return null;
        }
    }
}
