using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The export strategy for ReplicationPointEntity.
    /// </summary>
    /// <substitutionEntityName>ReplicationPointEntity</substitutionEntityName>
    public class ReplicationPointEntityExport : EntityExportBase<ReplicationPointEntity, ExportContext>
    {
        /// <summary>
        /// Write the value attributes.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiValueAttributes(ReplicationPointEntity entity, XmlWriter writer, ExportContext context)
        {
            // EntityId is the only value attribute written for this type, and it is always
            // written.
            writer.WriteAttributeString("EntityId", XmlConvert.ToString(entity.EntityId));
        }

        /// <summary>
        /// Write the reference attributes.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiReferenceAttributes(ReplicationPointEntity entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteFileStreamReferences(ReplicationPointEntity entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteFileStreams(ReplicationPointEntity entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Write the object elements.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiObjectElements(ReplicationPointEntity entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Mark dependencies for export.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">Export context.</param>
        public override void MarkDependencies(ReplicationPointEntity entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The parent identifier is null when the entity has no ReplicationPoint; such an
            // entity is not marked under a parent.
            EntityIdentifier parentIdentifier = GetParentReplicationPointIdentifier(entity, context);
            if (parentIdentifier == null)
            {
                return;
            }

            // HasParent is set before the parent is marked, so the entity is treated as nested
            // inside its parent rather than as a top-level element.
            entityIdentifier.HasParent = true;
            // The parent is marked on its own, without its children; only this entity is added
            // under the parent's child list on the next line.
            context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
            // The property name must match the one ReplicationPointExport uses in
            // WriteXmiObjectElements, or this entity is not written inside its parent.
            this.AddMarkedChildEntity(parentIdentifier, "ReplicationPointEntities", entityIdentifier, context);
        }

        /// <summary>
        /// Mark children for export.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">Export context.</param>
        public override void MarkChildren(ReplicationPointEntity entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Gets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Export context.</param>
        /// <returns>
        /// UUID of the entity to write.
        /// </returns>
        public override string GetUuid(ReplicationPointEntity entity, ExportContext context)
        {
            // No UUID, Ouid or Cuid is written for this type, so such an entity is identified only
            // by its position under the parent and by EntityId.
            return null;
        }

        private static EntityIdentifier GetParentReplicationPointIdentifier(ReplicationPointEntity entity, ExportContext context)
        {
            // A null ReplicationPoint gives a null identifier rather than an exception.
            ReplicationPoint parentEntity = entity.ReplicationPoint;
            return parentEntity != null
                ? new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context))
                : null;
        }

        /// <summary>
        /// Gets the Ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Export context.</param>
        /// <returns>
        /// Ouid of the entity to write.
        /// </returns>
        public override string GetOuid(ReplicationPointEntity entity, ExportContext context)
        {
            return null;
        }

        /// <summary>
        /// Gets the Cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Export context.</param>
        /// <returns>
        /// Cuid of the entity to write.
        /// </returns>
        public override string GetCuid(ReplicationPointEntity entity, ExportContext context)
        {
            return null;
        }
    }
}
