using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Exports an Extension by first delegating the shared element data to the IElement exporter,
    /// then adding its own settings, its script, schema and stereotype references, and its
    /// stereotype links and parameters as children.
    /// </summary>
    public class ExtensionExport : EntityExportBase<Extension, ExportContext>
    {
        /// <summary>
        /// Writes all xmi value attributes for the given element and the given element xml attribute writer.
        /// </summary>
        /// <param name="entity">The element.</param>
        /// <param name="writer">The element xml attribute writer.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void WriteXmiValueAttributes(Extension entity, XmlWriter writer, ExportContext context)
        {
            // The shared element attributes are written first, so the Extension-specific
            // attributes always follow them on the same XML element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // EntityOrWrapperType is written on every export and is not gated by ExportProperty,
            // unlike the optional settings below.
            writer.WriteAttributeString("EntityOrWrapperType", entity.EntityOrWrapperType);
            // An optional text attribute is written only when the property is selected for export
            // and has a value, so a null value leaves the attribute out rather than writing an
            // empty string.
            if (ExportProperty("ContextFilter", context) && entity.ContextFilter != null)
            {
                writer.WriteAttributeString("ContextFilter", entity.ContextFilter);
            }

            if (ExportProperty("Description", context) && entity.Description != null)
            {
                writer.WriteAttributeString("Description", entity.Description);
            }

            // The access rights go through the context's enum converter, so the written value
            // follows its XML naming rather than the CLR enum name.
            writer.WriteAttributeString("RequiredAccessRights", context.XmlEnumConvert.ToString(entity.RequiredAccessRights));
            // Each timeout needs two checks: the property must be selected and the nullable value
            // must be set. Without a value the attribute is left out, which keeps "no timeout"
            // apart from a written value.
            if (ExportProperty("ExecutionTimeout", context))
            {
                // XmlConvert writes the value in invariant XML form, so the output does not depend
                // on the current culture.
                if (entity.ExecutionTimeout.HasValue)
                    writer.WriteAttributeString("ExecutionTimeout", XmlConvert.ToString(entity.ExecutionTimeout.Value));
            }

            if (ExportProperty("FileProductUploadTimeout", context))
            {
                if (entity.FileProductUploadTimeout.HasValue)
                    writer.WriteAttributeString("FileProductUploadTimeout", XmlConvert.ToString(entity.FileProductUploadTimeout.Value));
            }

            if (ExportProperty("FileProductDownloadTimeout", context))
            {
                if (entity.FileProductDownloadTimeout.HasValue)
                    writer.WriteAttributeString("FileProductDownloadTimeout", XmlConvert.ToString(entity.FileProductDownloadTimeout.Value));
            }
        }

        /// <summary>
        /// Writes all xmi reference attributes for the given element and the given element xml attribute writer.
        /// </summary>
        /// <param name="entity">The element.</param>
        /// <param name="writer">The element xml attribute writer.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void WriteXmiReferenceAttributes(Extension entity, XmlWriter writer, ExportContext context)
        {
            // Each reference attribute holds the XMI id of the target, taken from that target
            // type's exporter. It is written only when the reference is selected and set, the same
            // rule MarkDependencies uses, so a written id has a matching marked entity.
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            if (ExportReferenceEntity(entity, "MainScript", context) && entity.MainScript != null)
            {
                // The main script is a FileProduct, so its id must come from the FileProduct
                // exporter for it to match the id written on that element.
                writer.WriteAttributeString("MainScript", context.FileProductExportInstance.GetXmiId(entity.MainScript, context));
            }

            if (ExportReferenceEntity(entity, "ResponseSchema", context) && entity.ResponseSchema != null)
            {
                // Both schema references resolve through the same ExtensionSchema exporter.
                writer.WriteAttributeString("ResponseSchema", context.ExtensionSchemaExportInstance.GetXmiId(entity.ResponseSchema, context));
            }

            if (ExportReferenceEntity(entity, "RequestSchema", context) && entity.RequestSchema != null)
            {
                writer.WriteAttributeString("RequestSchema", context.ExtensionSchemaExportInstance.GetXmiId(entity.RequestSchema, context));
            }

            if (ExportReferenceEntity(entity, "ContextStereoType", context) && entity.ContextStereoType != null)
            {
                writer.WriteAttributeString("ContextStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.ContextStereoType, context));
            }
        }

        /// <summary>
        /// Writes all xmi reference elements for the given element and the given element xml attribute writer.
        /// </summary>
        /// <param name="entity">The element.</param>
        /// <param name="entityIdentifier">The entity identifier of the entity to write the file stream references of.</param>
        /// <param name="writer">The element xml writer.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void WriteFileStreamReferences(Extension entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Extensions add no file streams of their own, so the shared element handling is the
            // only source of them.
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the binary file stream entities corresponding to the given element.
        /// </summary>
        /// <param name="entity">The element whose file streams needs to be written.</param>
        /// <param name="entityIdentifier">The entity identifier of the entity to be written.</param>
        /// <param name="writer">The element xml attribute writer.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void WriteFileStreams(Extension entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes xmi element data for all children of the given element.
        /// </summary>
        /// <param name="entity">The element.</param>
        /// <param name="entityIdentifier">The entity identifier of the entity to write the xmi element data of.</param>
        /// <param name="writer">The element xml writer.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void WriteXmiObjectElements(Extension entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Children are written in this order: element children first, then stereotype links,
            // then parameters. Only children recorded by MarkChildren under the same key are
            // written, so the key strings here must match the ones used there.
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "StereoTypeExtensionRships", context))
            {
                // Each child is written by the exporter registered for its runtime type, not by a
                // fixed exporter.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "StereoTypeExtensionRships", writer, context);
            }

            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ExtensionParameters", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ExtensionParameters", writer, context);
            }
        }

        /// <summary>
        /// Marks all dependency entities corresponding to the given element.
        /// </summary>
        /// <param name="entity">The element whose dependency entities needs to be marked.</param>
        /// <param name="entityIdentifier">The entity identifier of the entity to mark its dependencies.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void MarkDependencies(Extension entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependencies are marked for export but not written here. Each of the four references
            // is marked only when it is selected for export and not null.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            EntityIdentifier associatedMainScriptIdentifier = this.GetAssociatedMainScriptIdentifier(entity, context);
            if (null != associatedMainScriptIdentifier)
            {
                context.GetExporterInstance(associatedMainScriptIdentifier.Type).MarkForExport(associatedMainScriptIdentifier, context);
            }

            EntityIdentifier associatedResponseSchemaIdentifier = this.GetAssociatedResponseSchemaIdentifier(entity, context);
            if (null != associatedResponseSchemaIdentifier)
            {
                context.GetExporterInstance(associatedResponseSchemaIdentifier.Type).MarkForExport(associatedResponseSchemaIdentifier, context);
            }

            EntityIdentifier associatedRequestSchemaIdentifier = this.GetAssociatedRequestSchemaIdentifier(entity, context);
            if (null != associatedRequestSchemaIdentifier)
            {
                context.GetExporterInstance(associatedRequestSchemaIdentifier.Type).MarkForExport(associatedRequestSchemaIdentifier, context);
            }

            EntityIdentifier associatedContextStereoTypeIdentifier = this.GetAssociatedContextStereoTypeIdentifier(entity, context);
            if (null != associatedContextStereoTypeIdentifier)
            {
                context.GetExporterInstance(associatedContextStereoTypeIdentifier.Type).MarkForExport(associatedContextStereoTypeIdentifier, context);
            }
        }

        /// <summary>
        /// Marks all children entities corresponding to the given element.
        /// </summary>
        /// <param name="entity">The element whose children entities needs to be marked.</param>
        /// <param name="entityIdentifier">The entity identifier of the entity to mark its children.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void MarkChildren(Extension entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Each child is marked together with its own children, then recorded under this parent
            // by collection key, so that WriteXmiObjectElements can enumerate it later.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
            foreach (EntityIdentifier childIdentifier in this.GetChildStereoTypeExtensionRshipsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "StereoTypeExtensionRships", childIdentifier, context);
            }

            foreach (EntityIdentifier childIdentifier in this.GetChildExtensionParametersIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ExtensionParameters", childIdentifier, context);
            }
        }

        /// <summary>
        /// Returns the identifiers of the stereotype links to export. The result is empty when the
        /// collection is not selected, and children listed by IgnoreChildByExport are skipped by
        /// Id.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildStereoTypeExtensionRshipsIdentifiers(Extension entity, ExportContext context)
        {
            if (false == this.ExportChildEntities(entity, "StereoTypeExtensionRships", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // This filter accepts every child, so only the export selection and the ignore list
            // reduce the set.
            Func<StereotypeExtensionRship, bool> filter = (childEntityInstance =>
                 {
                     return true;
                 });

            Collection<EntityIdentifier> identifierCollection = new Collection<EntityIdentifier>();
            foreach (StereotypeExtensionRship childEntityInstance in entity.StereoTypeExtensionRships.Where(filter))
            {
                // The ignore key is qualified by the owning type and collection name, as in
                // "Extension.StereoTypeExtensionRships".
                if (context.IgnoreChildByExport("Extension.StereoTypeExtensionRships", childEntityInstance.Id))
                {
                    continue;
                }

                // The runtime type is used for the identifier, so a subclass instance is
                // dispatched to its own exporter.
                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifierCollection.Add(entityIdentifier);
            }

            return identifierCollection;
        }

        /// <summary>
        /// Gets the unique universal identifier (UUID) of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose UUID needs to be determined.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        /// <returns>The UUID.</returns>
        public override string GetUuid(Extension entity, ExportContext context)
        {
            // Extensions carry no identifiers of their own here; UUID, OUID and CUID all come from
            // the shared element exporter.
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the unique object identifier (OUID) of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose OUID needs to be determined.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        /// <returns>The OUID.</returns>
        public override string GetOuid(Extension entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the unique configuration identifier (CUID) of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose CUID needs to be determined.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        /// <returns>The CUID.</returns>
        public override string GetCuid(Extension entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns null both when the reference is not selected and when it is unset, so the caller
        /// can skip marking it with a single null check.
        /// </summary>
        private EntityIdentifier GetAssociatedMainScriptIdentifier(Extension entity, ExportContext context)
        {
            if (false == this.ExportReferenceEntity(entity, "MainScript", context))
            {
                return null;
            }

            FileProduct mainScript = entity.MainScript;
            if (null != mainScript)
            {
                return new EntityIdentifier(mainScript.GetType(), EntityManager.GetIdentifier(mainScript, context));
            }

            return null;
        }

        /// <summary>
        /// Gets the last revision id of the given entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The last revision id of the given entity.</returns>
        public override long GetLastRevisionId(Extension entity, ExportContext context)
        {
            // The revision lookup needs the context's NHibernate session.
            ExtensionRevision extensionRevision = entity.GetLastRevision(context.NHibernateSession);
            if (extensionRevision != null)
            {
                return extensionRevision.ExtensionRevisionPointId;
            }

            // -1 means the entity has no revision.
            return -1;
        }

        private EntityIdentifier GetAssociatedResponseSchemaIdentifier(Extension entity, ExportContext context)
        {
            if (false == this.ExportReferenceEntity(entity, "ResponseSchema", context))
            {
                return null;
            }

            ExtensionSchema responseSchema = entity.ResponseSchema;
            if (null != responseSchema)
            {
                return new EntityIdentifier(responseSchema.GetType(), EntityManager.GetIdentifier(responseSchema, context));
            }

            return null;
        }

        private EntityIdentifier GetAssociatedRequestSchemaIdentifier(Extension entity, ExportContext context)
        {
            if (false == this.ExportReferenceEntity(entity, "RequestSchema", context))
            {
                return null;
            }

            ExtensionSchema requestSchema = entity.RequestSchema;
            if (null != requestSchema)
            {
                return new EntityIdentifier(requestSchema.GetType(), EntityManager.GetIdentifier(requestSchema, context));
            }

            return null;
        }

        private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(Extension entity, ExportContext context)
        {
            if (false == this.ExportReferenceEntity(entity, "ContextStereoType", context))
            {
                return null;
            }

            IStereoType contextStereoType = entity.ContextStereoType;
            if (null != contextStereoType)
            {
                return new EntityIdentifier(contextStereoType.GetType(), EntityManager.GetIdentifier(contextStereoType, context));
            }

            return null;
        }

        /// <summary>
        /// Same rules as the stereotype link lookup, applied to the ExtensionParameters collection
        /// under the key "Extension.ExtensionParameters".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildExtensionParametersIdentifiers(Extension entity, ExportContext context)
        {
            if (false == this.ExportChildEntities(entity, "ExtensionParameters", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<ExtensionParameter, bool> filter = (childEntityInstance =>
                 {
                     return true;
                 });

            Collection<EntityIdentifier> identifierCollection = new Collection<EntityIdentifier>();
            foreach (ExtensionParameter childEntityInstance in entity.ExtensionParameters.Where(filter))
            {
                if (context.IgnoreChildByExport("Extension.ExtensionParameters", childEntityInstance.Id))
                {
                    continue;
                }

                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifierCollection.Add(entityIdentifier);
            }

            return identifierCollection;
        }
    }
}
