/*
 * Turns a Patch entity into XMI for the export framework, in two phases run by the base class. In
 * the marking phase, MarkDependencies marks the parent release and update and registers the patch
 * in each parent's "Patches" slot. It also marks the linked production snapshot. MarkChildren then
 * marks each included component and dev template reference and registers it under the patch. In
 * the writing phase, value and reference attributes go on the patch element, and
 * WriteXmiObjectElements emits the children read back from the slots filled while marking, so
 * marking has to run before writing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Every member takes the shared ExportContext, which ExportProperty, ExportReferenceEntity and
    /// IgnoreChildByExport consult to decide what is included, and which also supplies the
    /// exporters for related entity types.
    /// </summary>
    public class PatchExport : EntityExportBase<Patch, ExportContext>
    {
        /// <summary>
        /// Path and PatchVersion are each skipped when the context turns that property off by name
        /// or when the value is null. IsRelativePath and Name have no ExportProperty check and are
        /// written for every patch.
        /// </summary>
        public override void WriteXmiValueAttributes(Patch entity, XmlWriter writer, ExportContext context)
        {
            if (ExportProperty("Path", context))
            {
                if (entity.Path != null)
                {
                    writer.WriteAttributeString("Path", entity.Path);
                }
            }

            // XmlConvert writes the flag as lowercase "true" or "false", the XML Schema boolean
            // form, whatever the current culture is.
            writer.WriteAttributeString("IsRelativePath", XmlConvert.ToString(entity.IsRelativePath));

            if (ExportProperty("PatchVersion", context))
            {
                if (entity.PatchVersion != null)
                {
                    // The cast takes the value out of the nullable, which is safe only because of
                    // the null check above; XmlConvert writes the number that PatchImport reads.
                    writer.WriteAttributeString("PatchVersion", XmlConvert.ToString((long) entity.PatchVersion));
                }
            }

            writer.WriteAttributeString("Name", entity.Name);
        }

        /// <summary>
        /// The snapshot becomes an attribute holding its XMI id, taken from the snapshot exporter
        /// in the context, rather than a nested element. The same "ProductionSnapshot" switch gates
        /// GetAssociatedProductionSnapshotIdentifier, so a snapshot referenced here has also been
        /// marked during MarkDependencies.
        /// </summary>
        public override void WriteXmiReferenceAttributes(Patch entity, XmlWriter writer, ExportContext context)
        {
            if (ExportReferenceEntity(entity, "ProductionSnapshot", context))
            {
                if (entity.ProductionSnapshot != null)
                {
                    writer.WriteAttributeString("ProductionSnapshot", context.ProductionSnapshotExportInstance.GetXmiId(entity.ProductionSnapshot, context));
                }
            }
        }

        /// <summary>
        /// Patch has no file content, so both file stream hooks write nothing.
        /// </summary>
        public override void WriteFileStreamReferences(Patch entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(Patch entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Component references are written first, then dev template references. Each one is read
        /// back from the slot of the same name that MarkChildren filled. Each is written by the
        /// exporter looked up from its runtime type, so subtypes go through their own exporter.
        /// </summary>
        public override void WriteXmiObjectElements(Patch entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            foreach (var componentReference in GetMarkedChildrenIdentifiers(entityIdentifier, "ComponentReferences", context))
            {
                context.GetExporterInstance(componentReference.Type).Write(componentReference, "ComponentReferences", writer, context);
            }

            foreach (var devTemplateReference in GetMarkedChildrenIdentifiers(entityIdentifier, "DevTemplateReferences", context))
            {
                context.GetExporterInstance(devTemplateReference.Type).Write(devTemplateReference, "DevTemplateReferences", writer, context);
            }
        }

        /// <summary>
        /// A patch may hang under a release, an update or both. Each parent found sets HasParent,
        /// is marked for export, and gets this patch added to its "Patches" slot, so a patch with
        /// both parents is listed under both. For example, a patch with a Release and no Update
        /// ends with HasParent true and one registration. The production snapshot is only marked
        /// and not registered as parent or child, since it is written as a reference attribute.
        /// </summary>
        public override void MarkDependencies(Patch entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            var releaseIdentifier = GetParentReleaseIdentifier(entity, context);
            if (releaseIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(releaseIdentifier.Type).MarkForExport(releaseIdentifier, context);
                AddMarkedChildEntity(releaseIdentifier, "Patches", entityIdentifier, context);
            }

            var updateIdentifier = GetParentUpdateIdentifier(entity, context);
            if (updateIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(updateIdentifier.Type).MarkForExport(updateIdentifier, context);
                AddMarkedChildEntity(updateIdentifier, "Patches", entityIdentifier, context);
            }

            var associatedProductionSnapshotIdentifier = GetAssociatedProductionSnapshotIdentifier(entity, context);
            if (associatedProductionSnapshotIdentifier != null)
            {
                context.GetExporterInstance(associatedProductionSnapshotIdentifier.Type).MarkForExport(associatedProductionSnapshotIdentifier, context);
            }
        }

        /// <summary>
        /// Each included child is marked together with its own children and then recorded under the
        /// patch, which is what lets WriteXmiObjectElements find and write it. A child dropped by
        /// the helpers is neither marked nor written.
        /// </summary>
        public override void MarkChildren(Patch entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            foreach (var componentReference in GetChildComponentReferencesIdentifiers(entity, context))
            {
                context.GetExporterInstance(componentReference.Type).MarkForExportWithChildren(componentReference, context);
                AddMarkedChildEntity(entityIdentifier, "ComponentReferences", componentReference, context);
            }

            foreach (var devTemplateReference in GetChildDevTemplateReferencesIdentifiers(entity, context))
            {
                context.GetExporterInstance(devTemplateReference.Type).MarkForExportWithChildren(devTemplateReference, context);
                AddMarkedChildEntity(entityIdentifier, "DevTemplateReferences", devTemplateReference, context);
            }
        }

        /// <summary>
        /// The id getters return the stored ids as XmlConvert strings, which do not vary with the
        /// current culture.
        /// </summary>
        public override string GetUuid(Patch entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(Patch entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null when the context excludes the reference or the patch has no snapshot;
        /// MarkDependencies treats null as nothing to mark.
        /// </summary>
        private EntityIdentifier GetAssociatedProductionSnapshotIdentifier(Patch entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ProductionSnapshot", context))
            {
                return null;
            }

            var associatedEntity = entity.ProductionSnapshot;
            if (associatedEntity == null)
            {
                return null;
            }

            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        public override string GetCuid(Patch entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns an empty sequence when the context turns off the whole collection. Otherwise the
        /// predicate keeps every element, and a child is dropped only when IgnoreChildByExport
        /// matches the collection key and the child's Id. The identifiers are collected into a
        /// filled collection, so the entity collection is walked once, here.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildComponentReferencesIdentifiers(Patch entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ComponentReferences", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<ComponentReference, bool> childEntitiesPredicate = childEntityInstance => true;

            var entityIdentifiers = new Collection<EntityIdentifier>();
            var childEntities = entity.ComponentReferences;
            var childEntityInstances = childEntities.Where(childEntitiesPredicate);

            foreach (var childEntityInstance in childEntityInstances)
            {
                // The key names both the owning type and the collection, letting the context
                // exclude single children of this collection by Id.
                if (context.IgnoreChildByExport("Patch.ComponentReferences", childEntityInstance.Id)) 
                {
                    continue;
                }
                
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                entityIdentifiers.Add(childEntityIdentifier);
            }

            return entityIdentifiers;
        }

        /// <summary>
        /// Same steps as for component references, but with the "DevTemplateReferences" switch and
        /// the "Patch.DevTemplateReferences" ignore key.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildDevTemplateReferencesIdentifiers(Patch entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "DevTemplateReferences", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<DevTemplateReference, bool> childEntitiesPredicate = childEntityInstance => true;

            var entityIdentifiers = new Collection<EntityIdentifier>();
            var childEntities = entity.DevTemplateReferences;
            var childEntityInstances = childEntities.Where(childEntitiesPredicate);

            foreach (var childEntityInstance in childEntityInstances)
            {
                if (context.IgnoreChildByExport("Patch.DevTemplateReferences", childEntityInstance.Id)) 
                {
                    continue;
                }
                
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                entityIdentifiers.Add(childEntityIdentifier);
            }

            return entityIdentifiers;
        }

        /// <summary>
        /// Unlike the associated-entity helper, the parent lookups consult no context switch. A set
        /// Release or Update is returned every time, and null only when the property is unset.
        /// </summary>
        private static EntityIdentifier GetParentReleaseIdentifier(Patch entity, ExportContext context)
        {
            var referencedEntity = entity.Release;
            if (referencedEntity != null)
            {
                return new EntityIdentifier(referencedEntity.GetType(), EntityManager.GetIdentifier(referencedEntity, context));
            }
            return null;
        }

        private static EntityIdentifier GetParentUpdateIdentifier(Patch entity, ExportContext context)
        {
            var referencedEntity = entity.Update;
            if (referencedEntity != null)
            {
                return new EntityIdentifier(referencedEntity.GetType(), EntityManager.GetIdentifier(referencedEntity, context));
            }
            return null;
        }
    }
}
