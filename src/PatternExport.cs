namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;

    using Entities;
    using EntityRevisions;

    using ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    ///     Export routine for exporting the entity Pattern.
    /// </summary>
    public class PatternExport : EntityExportBase<Pattern, ExportContext>
    {
        #region protected methods
        /// <summary>
        ///     Writes all xmi value attributes of the given entity.
        /// </summary>
        /// <param name="entity">Entity to write.</param>
        /// <param name="writer">Writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteXmiValueAttributes(Pattern entity, XmlWriter writer, ExportContext context)
        {
            // A Pattern is written as an IElement first, so the inherited attributes come before
            // the Pattern-specific ones in the element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            
            // Optional string attributes are written only when the property is selected for export
            // and is non-null, so absent attributes stand for null.
            if (this.ExportProperty("Rationale", context) && entity.Rationale != null)
            {
                writer.WriteAttributeString("Rationale", entity.Rationale);
            }

            // The enum goes through the context's XmlEnumConvert rather than ToString, so its XML
            // spelling is fixed by that converter and not by the member name.
            writer.WriteAttributeString("PatternKind", context.XmlEnumConvert.ToString(entity.PatternKind));

            if (this.ExportProperty("PlaceholderConfiguration", context) && entity.PlaceholderConfiguration != null)
            {
                writer.WriteAttributeString("PlaceholderConfiguration", entity.PlaceholderConfiguration);
            }

            // Booleans and numbers are always written, even at their default value; XmlConvert
            // renders true as "true" and never "True".
            writer.WriteAttributeString("ApplyCommandIsTopLevelCommandInContextMenu", XmlConvert.ToString(entity.ApplyCommandIsTopLevelCommandInContextMenu));

            if (this.ExportProperty("ApplyCommandContextMenuGroupName", context) && entity.ApplyCommandContextMenuGroupName != null)
            {
                writer.WriteAttributeString("ApplyCommandContextMenuGroupName", entity.ApplyCommandContextMenuGroupName);
            }

            // The weight is written on every export, without any ExportProperty filter.
            writer.WriteAttributeString("ApplyCommandContextMenuWeight", XmlConvert.ToString(entity.ApplyCommandContextMenuWeight));

            if (this.ExportProperty("ApplyCommandLocalizations", context) && entity.ApplyCommandLocalizations != null)
            {
                writer.WriteAttributeString("ApplyCommandLocalizations", entity.ApplyCommandLocalizations);
            }

            if (this.ExportProperty("ApplyCommandIcon", context) && entity.ApplyCommandIcon != null)
            {
                // The icon bytes are Base64-encoded to fit in an attribute value; an empty array
                // gives an empty attribute, while null gives no attribute at all.
                writer.WriteAttributeString("ApplyCommandIcon", Convert.ToBase64String(entity.ApplyCommandIcon));
            }

            // Always written, like the other value-typed flags.
            writer.WriteAttributeString("ApplyWithoutDialog", XmlConvert.ToString(entity.ApplyWithoutDialog));
        }

        /// <summary>
        ///     Writes all xmi reference attributes of the given entity.
        /// </summary>
        /// <param name="entity">Entity to write.</param>
        /// <param name="writer">Writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteXmiReferenceAttributes(Pattern entity, XmlWriter writer, ExportContext context)
        {
            // The inherited IElement reference attributes are written first so they precede the
            // Pattern references.
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            
            // Existence of associated entities must be ensured before they are written (but after the attributes or associations currently being written),
            // because their writing might cause changes to the attributes or associations currently being written. For example, the control word 
            // IDs (xi11:IdentifierSource) are added to the content of the entity being currently written by the StOC export when writing its 
            // associations.
            // Therefore, referenced entities have to be exported first.
            // In order to do this, first each referenced entity has to be marked (but still not written). MarkDependencies is doing that.
            // After all entities to be exported are marked, they are exported. This handles cross references as well.

            // ContextStereoType
            if (this.ExportReferenceEntity(entity, "ContextStereoType", context) && entity.ContextStereoType != null)
            {
                // Writes only the XMI id of the stereotype; the stereotype itself must already
                // have been marked by MarkDependencies for the id to resolve.
                writer.WriteAttributeString("ContextStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.ContextStereoType, context));
            }

            // ElementToEditAfterApplyPattern
            if(this.ExportReferenceEntity(entity, "ElementToEditAfterApplyPattern", context) && entity.ElementToEditAfterApplyPattern != null)
            {
                // The same filter and null check as in
                // GetAssociatedElementToEditAfterApplyPatternIdentifier, so an id is written only
                // for an entity that was also marked.
                writer.WriteAttributeString("ElementToEditAfterApplyPattern", context.IElementExportInstance.GetXmiId(entity.ElementToEditAfterApplyPattern, context));
            }

            // FormToEditAfterApplyPattern
            if (this.ExportReferenceEntity(entity, "FormToEditAfterApplyPattern", context) && entity.FormToEditAfterApplyPattern != null)
            {
                // The form id comes from the form exporter held in the context.
                writer.WriteAttributeString("FormToEditAfterApplyPattern", context.FormExportInstance.GetXmiId(entity.FormToEditAfterApplyPattern, context));
            }
        }

        /// <summary>
        ///     Writes all filestream references of the given entity to the specified writer.
        ///     This method must only be called for filestream properties.
        /// </summary>
        /// <param name="entity">Entity to read filestreams from.</param>
        /// <param name="entityIdentifier">Entity identifier to write.</param>
        /// <param name="writer">Xml writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteFileStreamReferences(Pattern entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // A Pattern has no filestreams of its own; only the inherited IElement ones are
            // handled.
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        ///     Writes all filestreams of the given entity to the filesystem.
        /// </summary>
        /// <param name="entity">Entity to read filestreams from.</param>
        /// <param name="entityIdentifier">Entity identifier to write.</param>
        /// <param name="writer">Xml writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteFileStreams(Pattern entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Delegates entirely to the IElement exporter, as the filestream references do.
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        ///     Writes all xmi objectElements of the given entity.
        /// </summary>
        /// <param name="entity">Entity to write.</param>
        /// <param name="entityIdentifier">Entity identifier to write.</param>
        /// <param name="writer">Writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteXmiObjectElements(Pattern entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // The base IElement child elements come before the PatternElementConfigurations
            // children.
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // Get all child identifiers of PatternElementConfigurations
            Collection<EntityIdentifier> childIdentifiers = this.GetMarkedChildrenIdentifiers(entityIdentifier, "PatternElementConfigurations", context);

            // For each child identifier export child entity
            foreach(EntityIdentifier childIdentifier in childIdentifiers)
            {
                // Only the children that MarkChildren registered under this role are written;
                // children skipped there never show up here.
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "PatternElementConfigurations", writer, context);
            }
        }

        /// <summary>
        ///     Marks all available references to other entities for export.
        ///     Do not export anything in this method.
        /// </summary>
        /// <param name="entity">Entity to mark for export its dependencies from.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Context to use.</param>
        public override void MarkDependencies(Pattern entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The inherited IElement dependencies are marked first, then the Pattern-specific
            // references.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // ContextStereoType
            EntityIdentifier entityIdentifierContextStereoType = this.GetAssociatedContextStereoTypeIdentifier(entity, context);
            // Null means either that the reference is excluded from export or that it is unset; in
            // both cases nothing is marked.
            if (entityIdentifierContextStereoType != null)
            {
                context.GetExporterInstance(entityIdentifierContextStereoType.Type).MarkForExport(entityIdentifierContextStereoType, context);
            }

            // ElementToEditAfterApplyPattern
            EntityIdentifier entityIdentifierElementToEditAfterApplyPattern = this.GetAssociatedElementToEditAfterApplyPatternIdentifier(entity, context);
            if (entityIdentifierElementToEditAfterApplyPattern != null)
            {
                // The same null rule applies as for the stereotype.
                context.GetExporterInstance(entityIdentifierElementToEditAfterApplyPattern.Type).MarkForExport(entityIdentifierElementToEditAfterApplyPattern, context);
            }

            // FormToEditAfterApplyPattern
            var entityIdentifierFormToEditAfterApplyPattern = this.GetAssociatedFormToEditAfterApplyPatternIdentifier(entity, context);
            if (entityIdentifierFormToEditAfterApplyPattern != null)
            {
                // The same null rule applies as for the stereotype.
                context.GetExporterInstance(entityIdentifierFormToEditAfterApplyPattern.Type).MarkForExport(entityIdentifierFormToEditAfterApplyPattern, context);
            }
        }

        /// <summary>
        ///     Marks all available children to other entities for export.
        /// </summary>
        /// <param name="entity">Entity to mark for export its children from.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Context to use.</param>
        public override void MarkChildren(Pattern entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The inherited children are marked before the Pattern's own children.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
            
            // Get identifiers of all child PatternElementConfigurations
            var patternElementConfigurationChildIdentifierCollection = this.GetChildPatternElementConfigurationsIdentifiers(entity, context);

            // Mark each entity of that collection and register them as marked children of the corresponding role
            foreach(var identifier in patternElementConfigurationChildIdentifierCollection)
            {
                // Children are marked together with their own children, so whole nested subtrees
                // are exported, whereas dependencies are marked without their children.
                context.GetExporterInstance(identifier.Type).MarkForExportWithChildren(identifier, context);
                // The role name must match the one WriteXmiObjectElements uses in
                // GetMarkedChildrenIdentifiers, or the children are marked but never written.
                this.AddMarkedChildEntity(entityIdentifier, "PatternElementConfigurations", identifier, context);
            }
        }
        /// <summary>
        ///     Gets the uuid of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get uuid of.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The uuid of the given entity.</returns>
        public override string GetUuid(Pattern entity, ExportContext context)
        {
            // The identity comes from the IElement part, so a Pattern shares its id scheme with
            // other elements.
            return context.IElementExportInstance.GetUuid(entity, context);
        }
        #endregion

        // Additional helper methods made by the nhibernate generator
        #region helper methods

        /// <summary>
        ///     Gets the associated ContextStereoType of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get the associated ContextStereoType from.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The associated ContextStereoType of the given entity.</returns>
        private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(Pattern entity, ExportContext context)
        {
            // Check if the property is transferred for export. If IgnoreMissingProperty is checked and the property is missing - null is returned.
            if (!this.ExportReferenceEntity(entity, "ContextStereoType", context))
                return null;

            // Cache property
            IStereoType contextStereoTypeCached = entity.ContextStereoType;

            // A null stereotype returns null, which the callers treat as nothing to mark.
            if (contextStereoTypeCached != null)
            {
                return new EntityIdentifier(contextStereoTypeCached.GetType(), EntityManager.GetIdentifier(contextStereoTypeCached, context));
            }

            return((EntityIdentifier) null);
        }

        /// <summary>
        ///     Gets the ouid of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get ouid of.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The ouid of the given entity.</returns>
        public override string GetOuid(Pattern entity, ExportContext context)
        {
            // Delegates to IElement, the same as the uuid.
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        ///     Gets the cuid of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get cuid of.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The cuid of the given entity.</returns>
        public override string GetCuid(Pattern entity, ExportContext context)
        {
            // Delegates to IElement, the same as the uuid.
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        ///     Gets the last revisionID of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get the last revisionID from.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The last revisionID of the given entity.</returns>
        public override long GetLastRevisionId(Pattern entity, ExportContext context)
        {
            // GetLastRevision is cast to PatternRevision; this throws if the revision returned has
            // any other type.
            PatternRevision lastRevision = ((PatternRevision)entity.GetLastRevision(context.NHibernateSession));
            if(lastRevision != null)
            {
                return lastRevision.PatternRevisionPointId;
            }
            
            // -1 is the sentinel for an entity that has no revision.
            return -1;
        }
        /// <summary>
        ///     Gets the associated ElementToEditAfterApplyPattern of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get the associated ElementToEditAfterApplyPattern from.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The associated ElementToEditAfterApplyPattern of the given entity.</returns>
        private EntityIdentifier GetAssociatedElementToEditAfterApplyPatternIdentifier(Pattern entity, ExportContext context)
        {
            // Check if the property is transferred for export. If IgnoreMissingProperty is checked and the property is missing - null is returned.
            if(!this.ExportReferenceEntity(entity, "ElementToEditAfterApplyPattern", context))
                return null;

            // Cache property
            IElement elementToEditAfterApplyPatternCached = entity.ElementToEditAfterApplyPattern;

            if (elementToEditAfterApplyPatternCached != null)
            {
                // The concrete runtime type picks the exporter for the element.
                return new EntityIdentifier(elementToEditAfterApplyPatternCached.GetType(), EntityManager.GetIdentifier(elementToEditAfterApplyPatternCached, context));
            }

            return((EntityIdentifier) null);
        }

        /// <summary>
        ///     Gets the associated FormToEditAfterApplyPattern of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get the associated FormToEditAfterApplyPattern from.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The associated FormToEditAfterApplyPattern of the given entity.</returns>
        private EntityIdentifier GetAssociatedFormToEditAfterApplyPatternIdentifier(Pattern entity, ExportContext context)
        {
            // Check if the property is transferred for export. If IgnoreMissingProperty is checked and the property is missing - null is returned.
            if(!this.ExportReferenceEntity(entity, "FormToEditAfterApplyPattern", context))
                return null;

            // Cache property
            Form formToEditAfterApplyPatternCached = entity.FormToEditAfterApplyPattern;

            if(formToEditAfterApplyPatternCached != null)
            {
                // The runtime type is used, so a Form subclass or proxy type selects its own
                // exporter.
                return new EntityIdentifier(formToEditAfterApplyPatternCached.GetType(), EntityManager.GetIdentifier(formToEditAfterApplyPatternCached, context));
            }

            return((EntityIdentifier) null);
        }

        /// <summary>
        ///     Gets the child PatternElementConfigurations of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get the child PatternElementConfigurations from.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The child PatternElementConfigurations of the given entity.</returns>
        private IEnumerable<EntityIdentifier> GetChildPatternElementConfigurationsIdentifiers(Pattern entity, ExportContext context)
        {
            // Check if the collection is transferred for export. If IgnoreMissingProperty is checked and the collection is missing - an empty collection is returned.
            if(!this.ExportChildEntities(entity, "PatternElementConfigurations", context))
                return Enumerable.Empty<EntityIdentifier>();

            // Predicate to find context relevant entities.
            Func<PatternElementConfiguration, bool> predicateContextRelevant = childEntityInstance => true;

            // Identifiers of the context relevant entities.
            Collection<EntityIdentifier> entityIdentifiers = new Collection<EntityIdentifier>();
            // This predicate always returns true, so only the ignore list below filters the
            // children.
            foreach(PatternElementConfiguration actualChild in entity.PatternElementConfigurations.Where(predicateContextRelevant))
            {
                // Skip entities contained in the context's ignored children.
                if (context.IgnoreChildByExport("Pattern.PatternElementConfigurations", actualChild.Id))
                    continue;

                // An identifier is built only for children that are not ignored.
                EntityIdentifier identifier = new EntityIdentifier(actualChild.GetType(), EntityManager.GetIdentifier(actualChild, context));
                entityIdentifiers.Add(identifier);
            }

            // When the collection is empty, the result is an empty collection and not null.
            return entityIdentifiers;
        }

        #endregion
    }
}
