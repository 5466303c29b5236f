namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Xml;

    using ExportImportBaseComponent.XmiExportImport;

    using Entities;
    using EntityRevisions;
    using NHibernate;

    /// <summary>
    ///     Export routine for exporting the entity PatternComposition.
    /// </summary>
    public class PatternCompositionExport : EntityExportBase<PatternComposition, ExportContext>
    {
        #region protected methods
        /// <summary>
        ///     Writes all xmi value attributes of the given entity.
        /// </summary>
        /// <param name="entity">Entity to write.</param>
        /// <param name="writer">Writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteXmiValueAttributes(PatternComposition entity, XmlWriter writer, ExportContext context)
        {
            // A PatternComposition adds no attributes of its own; everything is written through
            // its IDependsRelationship part.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <summary>
        ///     Writes all xmi reference attributes of the given entity.
        /// </summary>
        /// <param name="entity">Entity to write.</param>
        /// <param name="writer">Writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteXmiReferenceAttributes(PatternComposition entity, XmlWriter writer, ExportContext context)
        {
            // All references come from the IDependsRelationship part; the comment below describes
            // the mark-then-write order that the delegate follows.
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            
            // Existence of associated entities must be ensured before they are written (but after the attributes or associations currently being written),
            // because their writing might cause changes to the attributes or associations currently being written. For example, the control word 
            // IDs (xi11:IdentifierSource) are added to the content of the entity being currently written by the StOC export when writing its 
            // associations.
            // Therefore, referenced entities have to be exported first.
            // In order to do this, first each referenced entity has to be marked (but still not written). MarkDependencies is doing that.
            // After all entities to be exported are marked, they are exported. This handles cross references as well.
        }

        /// <summary>
        ///     Writes all filestream references of the given entity to the specified writer.
        ///     This method must only be called for filestream properties.
        /// </summary>
        /// <param name="entity">Entity to read filestreams from.</param>
        /// <param name="entityIdentifier">Entity identifier to write.</param>
        /// <param name="writer">Xml writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteFileStreamReferences(PatternComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // There are no PatternComposition-specific filestreams.
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        ///     Writes all filestreams of the given entity to the filesystem.
        /// </summary>
        /// <param name="entity">Entity to read filestreams from.</param>
        /// <param name="entityIdentifier">Entity identifier to write.</param>
        /// <param name="writer">Xml writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteFileStreams(PatternComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Delegates entirely, the same as the filestream references.
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        ///     Writes all xmi objectElements of the given entity.
        /// </summary>
        /// <param name="entity">Entity to write.</param>
        /// <param name="entityIdentifier">Entity identifier to write.</param>
        /// <param name="writer">Writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteXmiObjectElements(PatternComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // No child elements of its own beyond those of the relationship.
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        ///     Marks all available references to other entities for export.
        ///     Do not export anything in this method.
        /// </summary>
        /// <param name="entity">Entity to mark for export its dependencies from.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Context to use.</param>
        public override void MarkDependencies(PatternComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Only the relationship's dependencies are marked; PatternComposition adds none.
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        ///     Marks all available children to other entities for export.
        /// </summary>
        /// <param name="entity">Entity to mark for export its children from.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Context to use.</param>
        public override void MarkChildren(PatternComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Only the relationship's children are marked.
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        /// <summary>
        ///     Gets the uuid of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get uuid of.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The uuid of the given entity.</returns>
        public override string GetUuid(PatternComposition entity, ExportContext context)
        {
            // The identity is taken from the IDependsRelationship part.
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }
        #endregion

        // Additional helper methods made by the nhibernate generator
        #region helper methods

        /// <summary>
        ///     Gets the ouid of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get ouid of.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The ouid of the given entity.</returns>
        public override string GetOuid(PatternComposition entity, ExportContext context)
        {
            // Delegates to the relationship, the same as the uuid.
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        ///     Gets the cuid of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get cuid of.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The cuid of the given entity.</returns>
        public override string GetCuid(PatternComposition entity, ExportContext context)
        {
            // Delegates to the relationship, the same as the uuid.
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        ///     Gets the last revisionID of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get the last revisionID from.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The last revisionID of the given entity.</returns>
        public override long GetLastRevisionId(PatternComposition entity, ExportContext context)
        {
            // The cast throws if the revision returned is not a PatternCompositionRevision.
            PatternCompositionRevision lastRevision = ((PatternCompositionRevision)entity.GetLastRevision(context.NHibernateSession));
            if(lastRevision != null)
            {
                return lastRevision.PatternCompositionRevisionPointId;
            }
            
            // -1 is the sentinel when no revision exists.
            return -1;
        }
        #endregion
    }
}
