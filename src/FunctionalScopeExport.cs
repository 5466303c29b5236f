/*
 * Exports a FunctionalScope as an XMI element. Each step is first handed to the IElement exporter
 * held by the context, and only the scope-specific parts are added afterwards. Those parts are an
 * optional Description attribute and two child collections: the included-scope compositions and
 * the stereotype configurations. Children go through two passes. MarkChildren collects each
 * child's identifier, marks the child together with its own children, and records it under a key
 * named after its collection. WriteXmiObjectElements later reads the recorded identifiers back
 * under that same key and lets each child's exporter write it nested inside this element.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Serializes or deserializes entity FunctionalScope.
    /// </summary>
    public class FunctionalScopeExport : EntityExportBase<FunctionalScope, ExportContext>
    {
        /// <inheritdoc/>
        public override void WriteXmiValueAttributes(FunctionalScope entity, XmlWriter writer, ExportContext context)
        {
            // write derived
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Description is written only when the export settings enable that property and the
            // value is non-null. A null description leaves the attribute out instead of writing it
            // empty.
            if (this.ExportProperty("Description", context))
            {
                if (entity.Description != null)
                {
                    writer.WriteAttributeString("Description", entity.Description);
                }
            }
        }

        /// <inheritdoc/>
        public override void WriteXmiReferenceAttributes(FunctionalScope entity, XmlWriter writer, ExportContext context)
        {
            // write derived
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <inheritdoc/>
        public override void WriteFileStreamReferences(FunctionalScope entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // call routines in derived classes
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <inheritdoc/>
        public override void WriteFileStreams(FunctionalScope entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // write further basic entities in file stream;
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <inheritdoc/>
        public override void WriteXmiObjectElements(FunctionalScope entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // write derived
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // write child entities
            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "IncludedFunctionalScopes", context))
            {
                // All included-scope compositions are written before any stereotype configuration.
                // The key here must equal the one used when marking, both in MarkChildren and in
                // FunctionalScopeCompositionExport.MarkDependencies.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "IncludedFunctionalScopes", writer, context);
            }

            // write child entities
            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "FunctionalScopeStereotypeConfigurations", context))
            {
                // Each configuration is written by the exporter found for its identifier's runtime
                // type.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "FunctionalScopeStereotypeConfigurations", writer, context);
            }
        }

        /// <inheritdoc/>
        public override void MarkDependencies(FunctionalScope entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // mark for export derived instances
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <inheritdoc/>
        public override void MarkChildren(FunctionalScope entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // mark for export derived instances
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

            // mark included child entities for export
            foreach (EntityIdentifier markedChildEntityIdentifier in this.GetChildIncludedFunctionalScopesIdentifiers(entity, context))
            {
                // Each composition is marked through MarkForExportWithChildren and then recorded
                // under "IncludedFunctionalScopes". That recording is what lets
                // WriteXmiObjectElements find it later.
                context.GetExporterInstance(markedChildEntityIdentifier.Type).MarkForExportWithChildren(markedChildEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "IncludedFunctionalScopes", markedChildEntityIdentifier, context);
            }

            // mark included child entities for export
            foreach (EntityIdentifier markedChildEntityIdentifier in this.GetChildFunctionalScopeStereotypeConfigurationsIdentifiers(entity, context))
            {
                // Same two steps as above, recorded under the
                // "FunctionalScopeStereotypeConfigurations" key read by WriteXmiObjectElements.
                context.GetExporterInstance(markedChildEntityIdentifier.Type).MarkForExportWithChildren(markedChildEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "FunctionalScopeStereotypeConfigurations", markedChildEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Returns the identifiers of the compositions to export. The result is empty when
        /// exporting the IncludedFunctionalScopes collection is switched off for this scope.
        /// Otherwise it holds every composition except those the context says to ignore.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildIncludedFunctionalScopesIdentifiers(FunctionalScope entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "IncludedFunctionalScopes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // The collection is copied into an array first, so the loop works on a snapshot of the
            // compositions.
            FunctionalScopeComposition[] childEntityInstances = entity.IncludedFunctionalScopes.Where(childEntityInstance => true).ToArray();
            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (FunctionalScopeComposition childEntityInstance in childEntityInstances)
            {
                // The ignore check uses the qualified name
                // "FunctionalScope.IncludedFunctionalScopes" and the child's Id. A skipped child
                // gets no identifier, so it is neither marked nor written.
                if (context.IgnoreChildByExport("FunctionalScope.IncludedFunctionalScopes", childEntityInstance.Id))
                {
                    continue;
                }

                // Example: a scope with three compositions, one of them ignored, yields two
                // identifiers.
                EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiers.Add(childEntityIdentifier);
            }

            return childEntityIdentifiers;
        }

        /// <inheritdoc/>
        public override string GetUuid(FunctionalScope entity, ExportContext context)
        {
            // get uuid from derived instances
            string uuid = context.IElementExportInstance.GetUuid(entity, context);
            // The IElement exporter's value is returned as it is, null included; GetOuid and
            // GetCuid below follow the same pattern.
            if (uuid != null)
            {
                return uuid;
            }

            return null;
        }

        /// <summary>
        /// Same filtering as GetChildIncludedFunctionalScopesIdentifiers, applied to the stereotype
        /// configurations. The result is empty when that collection's export is switched off.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildFunctionalScopeStereotypeConfigurationsIdentifiers(FunctionalScope entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "FunctionalScopeStereotypeConfigurations", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            FunctionalScopeStereotypeConfiguration[] childEntityInstances = entity.FunctionalScopeStereotypeConfigurations.Where(childEntityInstance => true).ToArray();
            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (FunctionalScopeStereotypeConfiguration childEntityInstance in childEntityInstances)
            {
                // The ignore key here is
                // "FunctionalScope.FunctionalScopeStereotypeConfigurations", checked against each
                // configuration's Id.
                if (context.IgnoreChildByExport("FunctionalScope.FunctionalScopeStereotypeConfigurations", childEntityInstance.Id))
                {
                    continue;
                }

                EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiers.Add(childEntityIdentifier);
            }

            return childEntityIdentifiers;
        }

        /// <inheritdoc/>
        public override string GetOuid(FunctionalScope entity, ExportContext context)
        {
            // get ouid from derived instances
            string ouid = context.IElementExportInstance.GetOuid(entity, context);
            if (ouid != null)
            {
                return ouid;
            }

            return null;
        }

        /// <inheritdoc/>
        public override string GetCuid(FunctionalScope entity, ExportContext context)
        {
            // get cuid from derived instances
            string cuid = context.IElementExportInstance.GetCuid(entity, context);
            if (cuid != null)
            {
                return cuid;
            }

            return null;
        }

        /// <inheritdoc/>
        public override long GetLastRevisionId(FunctionalScope entity, ExportContext context)
        {
            // The revision is fetched through the context's NHibernate session; -1 means the scope
            // has no revision.
            FunctionalScopeRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            {
                // Is there a revision?
                if (entityRevision != null)
                {
                    return entityRevision.FunctionalScopeRevisionPointId;
                }
            }

            return -1;
        }
    }
}
