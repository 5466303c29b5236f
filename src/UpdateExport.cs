/*
 * Exports an Update entity as XMI-style XML elements within the EntityExportBase pipeline.
 * MarkDependencies marks the owning Release, the extending release and the production snapshot for
 * export in the shared ExportContext. MarkChildren marks the four child collections and records
 * each child under its parent identifier, keyed by collection name. The Write methods then emit
 * plain attributes, reference ids and child elements. WriteXmiObjectElements reads marked children
 * back with the same collection-name keys that MarkChildren stores them under, so the two must
 * stay in step. Private helpers turn entities into EntityIdentifier values and drop whatever the
 * context's export settings exclude.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exports EntityInstance as xml file
    /// </summary>
	public class UpdateExport : EntityExportBase<Entities.Update, ExportContext>
	{
        /// <summary>
        /// Adds all the attributes to the xml file
        /// </summary>
        /// <param name="entity">EntityInstance to be exported</param>
        /// <param name="writer">writer for the xml file</param>
        /// <param name="context">export context</param>
        public override void WriteXmiValueAttributes(Entities.Update entity, XmlWriter writer, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context)
        {
            // Path is written only when the context allows this property and the value is
            // non-null, so the attribute is left out rather than written empty.
            if (ExportProperty("Path", context))
            {
                if (entity.Path != null)
                    writer.WriteAttributeString("Path", entity.Path);
            }
            // IsRelativePath is not gated by ExportProperty and is written on every export;
            // XmlConvert renders the boolean as lowercase "true" or "false".
            writer.WriteAttributeString("IsRelativePath", XmlConvert.ToString(entity.IsRelativePath));
            // UpdateVersion is nullable, so it needs both the property gate and a value before the
            // attribute appears.
            if (ExportProperty("UpdateVersion", context))
            {
                if (entity.UpdateVersion.HasValue)
                    writer.WriteAttributeString("UpdateVersion", XmlConvert.ToString(entity.UpdateVersion.Value));
            }
            // Name is written with no ExportProperty check, unlike Path and UpdateVersion.
            writer.WriteAttributeString("Name", entity.Name);
        }

        /// <summary>
        /// Adds all the references to the xml file
        /// </summary>
        /// <param name="entity">EntityInstance to be exported</param>
        /// <param name="writer">writer for the xml file</param>
        /// <param name="context">export context</param>
        public override void WriteXmiReferenceAttributes(Entities.Update entity, XmlWriter writer, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context)
        {
            // The reference attribute holds the XMI id that the Release exporter from the context
            // assigns. It uses the same ExportReferenceEntity gate as
            // GetAssociatedExtendingReleaseIdentifier, so an id is written under the same
            // condition in which MarkDependencies marks the release.
            if (ExportReferenceEntity(entity, "ExtendingRelease", context))
            {
                if (entity.ExtendingRelease != null)
                    writer.WriteAttributeString("ExtendingRelease", context.ReleaseExportInstance.GetXmiId(entity.ExtendingRelease, context));
            }
            // Same pattern as ExtendingRelease, with the id taken from the production snapshot
            // exporter in the context.
            if (ExportReferenceEntity(entity, "ProductionSnapshot", context))
            {
                if (entity.ProductionSnapshot != null)
                    writer.WriteAttributeString("ProductionSnapshot", context.ProductionSnapshotExportInstance.GetXmiId(entity.ProductionSnapshot, context));
            }
        }

		/// <summary>
		/// Writes File Stream References
		/// </summary>
        public override void WriteFileStreamReferences(Entities.Update entity, EntityIdentifier entityIdentifier, XmlWriter writer, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context)
        {

        }

		/// <summary>
		/// Writes File Stream
		/// </summary>
        public override void WriteFileStreams(Entities.Update entity, EntityIdentifier entityIdentifier, XmlWriter writer, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context)
        {

        }

        /// <summary>
        /// Writes child elements 
        /// </summary>
        /// <param name="entityIdentifier">the entity identifier which represents the entity instance</param>
        /// <param name="writer">a xml writer</param>
        /// <param name="context">а context</param>
        public override void WriteXmiObjectElements(Entities.Update entity, EntityIdentifier entityIdentifier, XmlWriter writer, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context)
        {
            // The four loops fix the order of child elements in the output: ComponentReferences,
            // DevTemplateReferences, SystemTemplateUpdates, then Patches. Each child is written by
            // the exporter found for its runtime type, and the collection name is passed along
            // with it.
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, nameof(entity.ComponentReferences), context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, nameof(entity.ComponentReferences), writer, context);
            }
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, nameof(entity.DevTemplateReferences), context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, nameof(entity.DevTemplateReferences), writer, context);
            }
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, nameof(entity.SystemTemplateUpdates), context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, nameof(entity.SystemTemplateUpdates), writer, context);
            }
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, nameof(entity.Patches), context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, nameof(entity.Patches), writer, context);
            }
        }

		/// <summary>
		/// Marks associated entities for future export 
		/// </summary>
		/// <param name="entity">EntityInstance to be exported</param>
		/// <param name="entityIdentifier">the entity identifier which represents the entity instance</param>
		/// <param name="context">export context</param>
        public override void MarkDependencies(Entities.Update entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Returns null when the update has no Release, and the next lines read its Type
            // without a null check, so this path expects every exported Update to have a Release.
            var parentEntityIdentifier = GetParentReleaseIdentifier(entity, context);
            // Flags this update as nested under a parent, set before the parent is marked and the
            // child link is recorded.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
            // Registers this update as a marked child of the release under the key "Updates", the
            // same keyed mechanism MarkChildren uses for this entity's own collections.
            base.AddMarkedChildEntity(parentEntityIdentifier, "Updates", entityIdentifier, context);
            // The helper yields null when reference export is disabled or no extending release is
            // set; both cases skip marking.
            var referenceEntityIdentifier = GetAssociatedExtendingReleaseIdentifier(entity, context);
            if (referenceEntityIdentifier != null)
            {
                // References are marked with MarkForExport, not MarkForExportWithChildren, so only
                // the referenced release itself is queued, unlike the children in MarkChildren.
                context.GetExporterInstance(referenceEntityIdentifier.Type).MarkForExport(referenceEntityIdentifier, context);
            }
            // Same as the extending release: null means disabled or absent, and the snapshot is
            // marked without its children.
            var productionSnapshotIdentifier = GetAssociatedProductionSnapshotIdentifier(entity, context);
            if (productionSnapshotIdentifier != null)
            {
                context.GetExporterInstance(productionSnapshotIdentifier.Type).MarkForExport(productionSnapshotIdentifier, context);
            }
        }

        /// <summary>
        /// Marks child entities for future export 
        /// </summary>
        /// <param name="entity">EntityInstance to be exported</param>
        /// <param name="entityIdentifier">the entity identifier which represents the entity instance</param>
        /// <param name="context">export context</param>
        public override void MarkChildren(Entities.Update entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
			// Each child is marked together with its own children, then recorded under this update
			// with the collection name that WriteXmiObjectElements later reads back.
			foreach (var childEntityIdentifier in GetChildComponentReferencesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				base.AddMarkedChildEntity(entityIdentifier, nameof(entity.ComponentReferences), childEntityIdentifier, context);
			}
			foreach (var childEntityIdentifier in GetChildDevTemplateReferencesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				base.AddMarkedChildEntity(entityIdentifier, nameof(entity.DevTemplateReferences), childEntityIdentifier, context);
			}
			foreach (var childEntityIdentifier in GetChildSystemTemplateUpdatesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				base.AddMarkedChildEntity(entityIdentifier, nameof(entity.SystemTemplateUpdates), childEntityIdentifier, context);
			}
			foreach (var childEntityIdentifier in GetChildPatchesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				base.AddMarkedChildEntity(entityIdentifier, nameof(entity.Patches), childEntityIdentifier, context);
			}
		}

        /// <summary>
        /// Returns the Uid attribute
        /// </summary>
        /// <param name="entity">EntityInstance to be exported</param>
        /// <param name="context">export context</param>
        /// <returns> Uid attribute as string</returns>
        public override string GetUuid(Entities.Update entity, ExportContext context)
        {
            // XmlConvert gives a fixed, culture-independent text form for the identifier
            // attributes.
            return XmlConvert.ToString(entity.Uuid);
        }

		/// <summary>
		/// Returns the Ouid attribute
		/// </summary>
		/// <param name="entity">EntityInstance to be exported</param>
		/// <param name="context">export context</param>
		/// <returns> Ouid attribute as string</returns>
		public override string GetOuid(Entities.Update entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

		/// <summary>
		/// Returns null in two cases, when the context disables this reference and when
		/// ExtendingRelease is unset; callers cannot tell the two apart.
		/// </summary>
		private EntityIdentifier GetAssociatedExtendingReleaseIdentifier(Entities.Update entity, ExportContext context)
		{
            if (!ExportReferenceEntity(entity, "ExtendingRelease", context))
            {
                return null;
            }
			Entities.Release entityInstance = entity.ExtendingRelease;
			// The identifier uses the runtime type of the instance, so the exporter lookup in
			// MarkDependencies goes by that type and not by the declared Release type.
			return entityInstance != null ? new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context)) : null;
		}

        /// <summary>
        /// Returns the Cuid attribute
        /// </summary>
        /// <param name="entity">EntityInstance to be exported</param>
        /// <param name="context">export context</param>
        /// <returns> Cuid attribute as string</returns>
        public override string GetCuid(Entities.Update entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

		/// <summary>
		/// Mirrors GetAssociatedExtendingReleaseIdentifier for ProductionSnapshot, with the same
		/// two null cases.
		/// </summary>
		private EntityIdentifier GetAssociatedProductionSnapshotIdentifier(Entities.Update entity, ExportContext context)
		{
            if (!ExportReferenceEntity(entity, "ProductionSnapshot", context))
            {
                return null;
            }
			Entities.ProductionSnapshot entityInstance = entity.ProductionSnapshot;
			return entityInstance != null ? new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context)) : null;
		}

        /// <summary>
        /// Returns an empty sequence when the context disables this child collection. Otherwise
        /// every child passes the filter, and only those that IgnoreChildByExport excludes by the
        /// key "Update.ComponentReferences" and their Id are dropped. Example: three references
        /// with one ignored give two identifiers, in collection order.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildComponentReferencesIdentifiers(Entities.Update entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, nameof(entity.ComponentReferences), context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            // This filter accepts every element, so Where passes the collection through unchanged;
            // narrowing the export means changing this predicate.
            Func<Entities.ComponentReference, bool> childEntityFilter = delegate (Entities.ComponentReference childEntityInstance)
            {
                return true;
            };
            // The identifiers are collected into a list at call time, so later changes to the
            // entity's collection do not affect what was marked.
            var childEntitiesIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.ComponentReferences.Where(childEntityFilter))
            {
                if (!context.IgnoreChildByExport("Update.ComponentReferences", childEntityInstance.Id))
                {
                    // The EntityManager identifier together with the runtime type lets the context
                    // find the right exporter for each child.
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntitiesIdentifiers.Add(childEntityIdentifier);
                }
            }
            return childEntitiesIdentifiers;
        }
        /// <summary>
        /// Same shape as GetChildComponentReferencesIdentifiers, with per-child exclusion keyed by
        /// "Update.DevTemplateReferences".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildDevTemplateReferencesIdentifiers(Entities.Update entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, nameof(entity.DevTemplateReferences), context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            Func<Entities.DevTemplateReference, bool> childEntityFilter = delegate (Entities.DevTemplateReference childEntityInstance)
            {
                return true;
            };
            var childEntitiesIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.DevTemplateReferences.Where(childEntityFilter))
            {
                if (!context.IgnoreChildByExport("Update.DevTemplateReferences", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntitiesIdentifiers.Add(childEntityIdentifier);
                }
            }
            return childEntitiesIdentifiers;
        }
        /// <summary>
        /// Same shape again, with the exclusion key "Update.Patches". MarkChildren calls this one
        /// last, after SystemTemplateUpdates.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildPatchesIdentifiers(Entities.Update entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, nameof(entity.Patches), context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            Func<Entities.Patch, bool> childEntityFilter = delegate (Entities.Patch childEntityInstance)
            {
                return true;
            };
            var childEntitiesIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.Patches.Where(childEntityFilter))
            {
                if (!context.IgnoreChildByExport("Update.Patches", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntitiesIdentifiers.Add(childEntityIdentifier);
                }
            }
            return childEntitiesIdentifiers;
        }

        /// <summary>
        /// Same shape again, with the exclusion key "Update.SystemTemplateUpdates"; an empty
        /// collection yields an empty list.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildSystemTemplateUpdatesIdentifiers(Entities.Update entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, nameof(entity.SystemTemplateUpdates), context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            Func<Entities.SystemTemplateUpdate, bool> childEntityFilter = delegate (Entities.SystemTemplateUpdate childEntityInstance)
            {
                return true;
            };
            var childEntitiesIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.SystemTemplateUpdates.Where(childEntityFilter))
            {
                if (!context.IgnoreChildByExport("Update.SystemTemplateUpdates", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntitiesIdentifiers.Add(childEntityIdentifier);
                }
            }
            return childEntitiesIdentifiers;
        }

		/// <summary>
		/// Unlike the reference helpers, this one has no context gate; it returns null only when
		/// Release is unset.
		/// </summary>
		private static EntityIdentifier GetParentReleaseIdentifier(Entities.Update entity, ExportContext context)
		{
			Entities.Release entityInstance = entity.Release;
			// Builds the parent identifier from the release's runtime type and EntityManager id,
			// the same form used for the reference and child identifiers.
			return entityInstance != null ? new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context)) : null;
		}
	}
}
