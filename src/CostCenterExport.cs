/*
 * Exports a CostCenter entity as XMI by passing the shared element parts (attributes, references,
 * file streams, identifiers) to context.IElementExportInstance and adding the cost-center
 * attributes and two child collections itself. Export runs in two passes over the same context:
 * MarkChildren first marks each CostCenterResource and CostCenterWorkingTime child for export and
 * records it on the parent under a collection name. WriteXmiObjectElements later reads those
 * records back under the same names and has each child's exporter write it. The collection-name
 * strings must therefore match between the two passes. The revision id comes from the entity's
 * last revision in the NHibernate session.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class CostCenterExport : EntityExportBase<CostCenter, ExportContext>
    {
        /// <summary>
        /// The shared element attributes go first. The two boolean attributes are written for every
        /// entity, while ShortName is optional.
        /// </summary>
        public override void WriteXmiValueAttributes(CostCenter entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // XmlConvert.ToString(bool) writes the XML schema form "true" or "false" rather than
            // the culture-dependent bool.ToString text.
            writer.WriteAttributeString("AssignUsersAutomatically", XmlConvert.ToString(entity.AssignUsersAutomatically));
            writer.WriteAttributeString("IsDisabled", XmlConvert.ToString(entity.IsDisabled));
            // If ExportProperty turns ShortName off, or the value is null, the attribute is left
            // out altogether rather than written as empty.
            if (ExportProperty("ShortName", context) && entity.ShortName != null)
                writer.WriteAttributeString("ShortName", entity.ShortName);
        }

        public override void WriteXmiReferenceAttributes(CostCenter entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(CostCenter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(CostCenter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(CostCenter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            // Only children recorded by MarkChildren under "CostCenterResources" are written, and
            // all resources come before any working time. Each child is written by the exporter
            // chosen for its identifier's Type.
            foreach (EntityIdentifier costCenterResourcesIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "CostCenterResources", context))
                context.GetExporterInstance(costCenterResourcesIdentifier.Type).Write(costCenterResourcesIdentifier, "CostCenterResources", writer, context);
            foreach (EntityIdentifier costCenterWorkingTimesIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "CostCenterWorkingTimes", context))
                context.GetExporterInstance(costCenterWorkingTimesIdentifier.Type).Write(costCenterWorkingTimesIdentifier, "CostCenterWorkingTimes", writer, context);
        }

        public override void MarkDependencies(CostCenter entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Marks the element's own children first, then each allowed resource and working time.
        /// </summary>
        public override void MarkChildren(CostCenter entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
            foreach (EntityIdentifier childIdentifier in GetChildCostCenterResourcesIdentifiers(entity, context))
            {
                // The child is marked together with its own descendants before it is recorded on
                // this parent, so its subtree is ready when the write pass reaches it.
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                base.AddMarkedChildEntity(entityIdentifier, "CostCenterResources", childIdentifier, context);
            }
            foreach (EntityIdentifier childIdentifier in GetChildCostCenterWorkingTimesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                base.AddMarkedChildEntity(entityIdentifier, "CostCenterWorkingTimes", childIdentifier, context);
            }
        }

        /// <summary>
        /// Returns an empty sequence when ExportChildEntities turns off the CostCenterResources
        /// collection. Otherwise it returns the identifiers of the resources that
        /// IgnoreChildByExport does not exclude under the key "CostCenter.CostCenterResources".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildCostCenterResourcesIdentifiers(CostCenter entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "CostCenterResources", context))
                return Enumerable.Empty<EntityIdentifier>();

            // This predicate returns true for every child, so the Where below keeps the whole
            // collection.
            Func<CostCenterResource, bool> childEntityPredicate = (childEntityInstance) =>
            {
                return true;
            };

            Collection<EntityIdentifier> entityIdentifiers = new Collection<EntityIdentifier>();
            foreach (CostCenterResource child in entity.CostCenterResources.Where(childEntityPredicate))
            {
                if (context.IgnoreChildByExport("CostCenter.CostCenterResources", child.Id))
                    continue;
                // The identifier uses the child's runtime type from GetType, so
                // GetExporterInstance later resolves the exporter for that exact type.
                EntityIdentifier entityIdentifier = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
                entityIdentifiers.Add(entityIdentifier);
            }
            return entityIdentifiers;
        }

        public override string GetUuid(CostCenter entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Same steps as GetChildCostCenterResourcesIdentifiers, applied to CostCenterWorkingTimes
        /// with the ignore key "CostCenter.CostCenterWorkingTimes".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildCostCenterWorkingTimesIdentifiers(CostCenter entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "CostCenterWorkingTimes", context))
                return Enumerable.Empty<EntityIdentifier>();

            Func<CostCenterWorkingTime, bool> childEntityPredicate = (childEntityInstance) =>
            {
                return true;
            };

            Collection<EntityIdentifier> entityIdentifiers = new Collection<EntityIdentifier>();
            foreach (CostCenterWorkingTime child in entity.CostCenterWorkingTimes.Where(childEntityPredicate))
            {
                if (context.IgnoreChildByExport("CostCenter.CostCenterWorkingTimes", child.Id))
                    continue;
                EntityIdentifier entityIdentifier = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
                entityIdentifiers.Add(entityIdentifier);
            }
            return entityIdentifiers;
        }

        public override string GetOuid(CostCenter entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(CostCenter entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns the revision point id of the entity's last revision, or -1 when the session
        /// finds no revision for it.
        /// </summary>
        public override long GetLastRevisionId(CostCenter entity, ExportContext context)
        {
            CostCenterRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.CostCenterRevisionPointId;
            return -1;
        }
    }
}
