namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;

    using ExportImportBaseComponent.XmiExportImport;
    using Entities;
    using EntityRevisions;

    /// <summary>
    ///     Export routine for exporting the entity ElementGroupItem.
    /// </summary>
    public class ElementGroupItemExport : EntityExportBase<ElementGroupItem, ExportContext>
    {
        #region protected methods
        /// <summary>
        ///     Writes all xmi value attributes of the given entity.
        /// </summary>
        /// <param name="entity">Entity to write.</param>
        /// <param name="writer">Writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteXmiValueAttributes(ElementGroupItem entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        ///     Writes all xmi reference attributes of the given entity.
        /// </summary>
        /// <param name="entity">Entity to write.</param>
        /// <param name="writer">Writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteXmiReferenceAttributes(ElementGroupItem entity, XmlWriter writer, ExportContext context)
        {
            // Cache property
            IElement groupItemTargetCached = entity.GroupItemTarget;

            // GroupItemTarget
            writer.WriteAttributeString("GroupItemTarget", context.IElementExportInstance.GetXmiId(groupItemTargetCached, context));
        }

        /// <summary>
        ///     Writes all filestream references of the given entity to the specified writer.
        ///     This method must only be called for filestream properties.
        /// </summary>
        /// <param name="entity">Entity to read filestreams from.</param>
        /// <param name="entityIdentifier">Entity identifier to write.</param>
        /// <param name="writer">Xml writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteFileStreamReferences(ElementGroupItem entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        { }

        /// <summary>
        ///     Writes all filestreams of the given entity to the filesystem.
        /// </summary>
        /// <param name="entity">Entity to read filestreams from.</param>
        /// <param name="entityIdentifier">Entity identifier to write.</param>
        /// <param name="writer">Xml writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteFileStreams(ElementGroupItem entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        { }

        /// <summary>
        ///     Writes all xmi objectElements of the given entity.
        /// </summary>
        /// <param name="entity">Entity to write.</param>
        /// <param name="entityIdentifier">Entity identifier to write.</param>
        /// <param name="writer">Writer to use.</param>
        /// <param name="context">Context to use.</param>
        public override void WriteXmiObjectElements(ElementGroupItem entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        ///     Marks all available references to other entities for export.
        ///     Do not export anything in this method.
        /// </summary>
        /// <param name="entity">Entity to mark for export its dependencies from.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Context to use.</param>
        public override void MarkDependencies(ElementGroupItem entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Parent Group
            EntityIdentifier entityIdentifierParent = GetParentGroupIdentifier(entity, context);
            // Flags the item as owned by a group, so it is reached through the parent's
            // "GroupItems" role rather than written as a standalone entity.
            entityIdentifier.HasParent = true;
            // GetParentGroupIdentifier returns null when the item has no Group, and this line
            // reads its Type with no check, so every exported item must belong to a group.
            context.GetExporterInstance(entityIdentifierParent.Type).MarkForExport(entityIdentifierParent, context);
            // Registers the item under the parent's "GroupItems" role; the parent's writer later
            // looks up its marked children by this exact role name, so the two strings must match.
            this.AddMarkedChildEntity(entityIdentifierParent, "GroupItems", entityIdentifier, context);

            // GroupItemTarget
            EntityIdentifier groupItemTargetEntityIdentifier = this.GetAssociatedGroupItemTargetIdentifier(entity, context);
            // Unlike the Pattern references, no null check guards this call: an item whose
            // GroupItemTarget is null reaches .Type on a null identifier here.
            context.GetExporterInstance(groupItemTargetEntityIdentifier.Type).MarkForExport(groupItemTargetEntityIdentifier, context);
        }

        /// <summary>
        ///     Marks all available children to other entities for export.
        /// </summary>
        /// <param name="entity">Entity to mark for export its children from.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Context to use.</param>
        public override void MarkChildren(ElementGroupItem entity, EntityIdentifier entityIdentifier, ExportContext context)
        { }

        /// <summary>
        ///     Gets the uuid of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get uuid of.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The uuid of the given entity.</returns>
        public override string GetUuid(ElementGroupItem entity, ExportContext context)
        {
            // XmlConvert gives the culture-independent XML form of the value, so the document
            // reads the same whatever the machine's locale.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        ///     Gets the ouid of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get ouid of.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The ouid of the given entity.</returns>
        public override string GetOuid(ElementGroupItem entity, ExportContext context)
        {
            // Formatted with XmlConvert, like the uuid, so the text does not depend on the current
            // culture.
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        ///     Gets the cuid of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get cuid of.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The cuid of the given entity.</returns>
        public override string GetCuid(ElementGroupItem entity, ExportContext context)
        {
            // Formatted with XmlConvert, like the uuid and ouid.
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        ///     Gets the parentGroup of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get parentGroup of.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The parentGroup of the given entity.</returns>
        private static EntityIdentifier GetParentGroupIdentifier(ElementGroupItem entity, ExportContext context)
        {
            // Cache property
            ElementGroup groupCached = entity.Group;

            // A null Group means the item has no parent, and null is returned in that case;
            // MarkDependencies reads the result without a check.
            if (groupCached != null)
            {
                // The runtime type is used rather than the declared ElementGroup, so the exporter
                // for the concrete subclass is chosen.
                return new EntityIdentifier(groupCached.GetType(), EntityManager.GetIdentifier(groupCached, context));
            }

            return ((EntityIdentifier) null);
        }

        /// <summary>
        ///     Gets the last revisionID of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get the last revisionID from.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The last revisionID of the given entity.</returns>
        public override long GetLastRevisionId(ElementGroupItem entity, ExportContext context)
        {
            // The latest revision is looked up through the current NHibernate session, so the
            // session must still be open when this runs.
            ElementGroupItemRevision  lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if(lastRevision != null)
            {
                return lastRevision.ElementGroupItemRevisionPointId;
            }
            
            // -1 is the sentinel for an entity that has no revision yet.
            return -1;
        }

        /// <summary>
        ///     Gets the associated GroupItemTarget of the given entity.
        /// </summary>
        /// <param name="entity">Entity to get the associated GroupItemTarget from.</param>
        /// <param name="context">Context to use.</param>
        /// <returns>The associated GroupItemTarget of the given entity.</returns>
        private EntityIdentifier GetAssociatedGroupItemTargetIdentifier(ElementGroupItem entity, ExportContext context)
        {
            // Cache property
            IElement groupItemTargetCached = entity.GroupItemTarget;

            // A missing target yields null; WriteXmiReferenceAttributes still passes the null
            // target on to GetXmiId.
            if (groupItemTargetCached != null)
            {
                // GetType gives the concrete class behind IElement, which decides the exporter
                // that is used.
                return new EntityIdentifier(groupItemTargetCached.GetType(), EntityManager.GetIdentifier(groupItemTargetCached, context));
            }

            return ((EntityIdentifier) null);
        }
        #endregion
    }
}
