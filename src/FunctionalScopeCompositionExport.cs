/*
 * Exports a FunctionalScopeComposition, the link by which one functional scope includes another,
 * as an XMI element. The only attribute it writes references the included scope, using that
 * scope's XMI id from the FunctionalScope exporter held by the context. The element has no nested
 * content of its own. Instead, MarkDependencies marks the including scope for export and records
 * this composition under that scope's "IncludedFunctionalScopes" child key. FunctionalScopeExport
 * reads that same key when it writes the compositions nested inside the including scope. The
 * included scope is marked too, so that the scope the reference attribute names is also part of
 * the export.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Serializes or deserializes entity FunctionalScopeComposition.
    /// </summary>
    public class FunctionalScopeCompositionExport : EntityExportBase<FunctionalScopeComposition, ExportContext>
    {
        /// <inheritdoc/>
        public override void WriteXmiValueAttributes(FunctionalScopeComposition entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc/>
        public override void WriteXmiReferenceAttributes(FunctionalScopeComposition entity, XmlWriter writer, ExportContext context)
        {
            // write attributes representing referenced entities
            writer.WriteAttributeString("IncludedFunctionalScope", context.FunctionalScopeExportInstance.GetXmiId(entity.IncludedFunctionalScope, context));
        }

        /// <inheritdoc/>
        public override void WriteFileStreamReferences(FunctionalScopeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc/>
        public override void WriteFileStreams(FunctionalScopeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc/>
        public override void WriteXmiObjectElements(FunctionalScopeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <inheritdoc/>
        public override void MarkDependencies(FunctionalScopeComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // special case for child entity that needs a parent before it can be imported
            EntityIdentifier includingParentIdentifier = GetParentIncludingFunctionalScopeIdentifier(entity, context);

            // Flags this composition as a child entity, matching its registration under the
            // including scope on the following lines.
            entityIdentifier.HasParent = true;

            // The including scope is marked first, and then the composition is added under
            // "IncludedFunctionalScopes". FunctionalScopeExport.WriteXmiObjectElements reads this
            // same key to find the children it writes, so the two spellings must stay equal.
            context.GetExporterInstance(includingParentIdentifier.Type).MarkForExport(includingParentIdentifier, context);
            this.AddMarkedChildEntity(includingParentIdentifier, "IncludedFunctionalScopes", entityIdentifier, context);

            // mark IncludedFunctionalScope pseudo-parent for export
            EntityIdentifier includedFunctionalScopeIdentifier = this.GetAssociatedIncludedFunctionalScopeIdentifier(entity, context);
            // Marks the included scope as well, so the scope named by the IncludedFunctionalScope
            // attribute from WriteXmiReferenceAttributes is exported along with this composition.
            context.GetExporterInstance(includedFunctionalScopeIdentifier.Type).MarkForExport(includedFunctionalScopeIdentifier, context);
        }

        /// <inheritdoc/>
        public override void MarkChildren(FunctionalScopeComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <inheritdoc/>
        public override string GetUuid(FunctionalScopeComposition entity, ExportContext context)
        {
            // XmlConvert renders the value in its XML Schema text form; GetOuid and GetCuid below
            // do the same.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Gets FunctionalScopeComposition's IncludingFunctionalScope parent identifier.
        /// </summary>
        /// <param name="entity"> The entity. </param>
        /// <param name="context"> Export context. </param>
        /// <returns> Entity identifier. </returns>
        private static EntityIdentifier GetParentIncludingFunctionalScopeIdentifier(FunctionalScopeComposition entity, ExportContext context)
        {
            // Returns null when there is no including scope. Otherwise the identifier pairs the
            // scope's runtime type with its id from EntityManager, and callers use that type to
            // pick the exporter through GetExporterInstance.
            FunctionalScope includingParent = entity.IncludingFunctionalScope;
            if (includingParent != null)
            {
                return new EntityIdentifier(includingParent.GetType(), EntityManager.GetIdentifier(includingParent, context));
            }

            return null;
        }

        /// <inheritdoc/>
        public override string GetOuid(FunctionalScopeComposition entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets FunctionalScopeComposition's IncludedFunctionalScope parent identifier.
        /// </summary>
        /// <param name="entity"> The entity. </param>
        /// <param name="context"> Export context. </param>
        /// <returns> Entity identifier. </returns>
        private EntityIdentifier GetAssociatedIncludedFunctionalScopeIdentifier(FunctionalScopeComposition entity, ExportContext context)
        {
            // Built the same way as the parent identifier, but from the scope this composition
            // includes; the result is null when that reference is null.
            FunctionalScope entityRefAttribValue = entity.IncludedFunctionalScope;
            if (entityRefAttribValue != null)
            {
                return new EntityIdentifier(entityRefAttribValue.GetType(), EntityManager.GetIdentifier(entityRefAttribValue, context));
            }
            
            return null;
        }
        
        /// <inheritdoc/>
        public override string GetCuid(FunctionalScopeComposition entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <inheritdoc/>
        public override long GetLastRevisionId(FunctionalScopeComposition entity, ExportContext context)
        {
            // The last revision is read through the context's NHibernate session; -1 is returned
            // when the composition has no revision.
            FunctionalScopeCompositionRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (entityRevision != null)
            {
                return entityRevision.FunctionalScopeCompositionRevisionPointId;
            }

            return -1;
        }
    }
}
