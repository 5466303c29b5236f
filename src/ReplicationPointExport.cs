using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The export strategy for ReplicationPoint.
    /// </summary>
    /// <substitutionEntityName>ReplicationPoint</substitutionEntityName>
    public class ReplicationPointExport : EntityExportBase<ReplicationPoint, ExportContext>
    {
        /// <summary>
        /// Write the value attributes.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiValueAttributes(ReplicationPoint entity, XmlWriter writer, ExportContext context)
        {
            // The shared revision-point attributes are written first, so the replication-point
            // attributes always follow them on the same element.
            context.RevisionPointExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // SourceUuid is optional: it is skipped when the export configuration excludes it or
            // when the entity has no value, so an importer must not assume it is present.
            if (ExportProperty("SourceUuid", context))
            {
                if (entity.SourceUuid.HasValue)
                {
                    writer.WriteAttributeString("SourceUuid", XmlConvert.ToString((global::System.Guid)entity.SourceUuid));
                }
            }

            // ReplicationPointKind is always written, with no ExportProperty check, so it cannot
            // be excluded from the export the way SourceUuid can.
            writer.WriteAttributeString("ReplicationPointKind", context.XmlEnumConvert.ToString(entity.ReplicationPointKind)); // ReplicationPointKind
        }

        /// <summary>
        /// Write the reference attributes.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiReferenceAttributes(ReplicationPoint entity, XmlWriter writer, ExportContext context)
        {
            context.RevisionPointExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes the file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteFileStreamReferences(ReplicationPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.RevisionPointExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteFileStreams(ReplicationPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.RevisionPointExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Write the object elements.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiObjectElements(ReplicationPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // The revision-point object elements are written before the replication-point
            // children, so the child elements always come after the shared content.
            context.RevisionPointExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // Only the children recorded by MarkChildren or by a child's MarkDependencies under
            // "ReplicationPointEntities" are written here; an unmarked child is not written even
            // if the entity holds it.
            foreach (EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ReplicationPointEntities", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ReplicationPointEntities", writer, context);
            }
        }

        /// <summary>
        /// Mark dependencies for export.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">Export context.</param>
        public override void MarkDependencies(ReplicationPoint entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.RevisionPointExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Mark children for export.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">Export context.</param>
        public override void MarkChildren(ReplicationPoint entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The revision-point children are marked first, then each replication-point entity is
            // marked with its own children and recorded under the same property name that
            // WriteXmiObjectElements reads.
            context.RevisionPointExportInstance.MarkChildren(entity, entityIdentifier, context);

            foreach (EntityIdentifier childIdentifier in this.GetChildReplicationPointEntitiesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ReplicationPointEntities", childIdentifier, context);
            }
        }

        /// <summary>
        /// Gets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Export context.</param>
        /// <returns>
        /// UUID of the entity to write.
        /// </returns>
        public override string GetUuid(ReplicationPoint entity, ExportContext context)
        {
           return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns an empty sequence when child export is switched off for
        /// "ReplicationPointEntities"; otherwise it returns one identifier per child that the
        /// context does not ignore.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildReplicationPointEntitiesIdentifiers(ReplicationPoint entity, ExportContext context)
        {
            if (!this.ExportChildEntities(entity, "ReplicationPointEntities", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // The predicate accepts every child, so only IgnoreChildByExport can filter children
            // out.
            System.Func<ReplicationPointEntity, bool> predicate = (ReplicationPointEntity childEntityInstance) =>
            {
                return true;
            };
            Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();
            foreach (ReplicationPointEntity childEntity in entity.ReplicationPointEntities.Where(predicate))
            {
                // Children are looked up by the qualified name
                // "ReplicationPoint.ReplicationPointEntities" and by the child's Id, not by its
                // export identifier.
                if (!context.IgnoreChildByExport("ReplicationPoint.ReplicationPointEntities", childEntity.Id))
                {
                    // The runtime type of the child is used, so the exporter picked later through
                    // GetExporterInstance matches the actual class.
                    EntityIdentifier identifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
                    identifiers.Add(identifier);
                }
            }

            return identifiers;
        }

        /// <summary>
        /// Gets the Ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Export context.</param>
        /// <returns>
        /// Ouid of the entity to write.
        /// </returns>
        public override string GetOuid(ReplicationPoint entity, ExportContext context)
        {
            // Ouid and Cuid are delegated to the revision-point export, while GetUuid reads Uuid
            // directly from the entity.
            return context.RevisionPointExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the Cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Export context.</param>
        /// <returns>
        /// Cuid of the entity to write.
        /// </returns>
        public override string GetCuid(ReplicationPoint entity, ExportContext context)
        {
            return context.RevisionPointExportInstance.GetCuid(entity, context);
        }
    }
}
