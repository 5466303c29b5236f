/*
 * Exports a CustomizedViewTypePath, a node in a tree of paths that can sit under a
 * CustomizedViewType, under another path, or under both. MarkDependencies works upward: it marks
 * each parent that is set and files this path in that parent's "CustomizedViewTypePaths" list.
 * MarkChildren works downward: it marks each child path that the context does not exclude and
 * files it under this path. WriteXmiObjectElements then writes the children filed under this path
 * as nested elements, so the nesting in the XMI follows the links recorded during marking. The
 * path's own values are just two Guids; it writes no references and no file streams.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    // Erweitert die Basisklasse für den XMI-Export von CustomizedViewTypePath-Objekten.
    public class CustomizedViewTypePathExport : EntityExportBase<CustomizedViewTypePath, ExportContext>
    {
        public override void WriteXmiValueAttributes(CustomizedViewTypePath entity, XmlWriter writer, ExportContext context)
        {
            // Both Guids are always written, in hyphenated text form.
            writer.WriteAttributeString("PathUuid", XmlConvert.ToString(entity.PathUuid));
            writer.WriteAttributeString("CustomizedPathUuid", XmlConvert.ToString(entity.CustomizedPathUuid));
        }

#pragma warning disable S1172
        public override void WriteXmiReferenceAttributes(CustomizedViewTypePath entity, XmlWriter writer, ExportContext context)
        {
        }

#pragma warning restore S1172

        public override void WriteFileStreamReferences(CustomizedViewTypePath entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(CustomizedViewTypePath entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(CustomizedViewTypePath entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Only children filed under "CustomizedViewTypePaths" for this identifier during
            // marking are written, each by the exporter for its runtime type. A path with no
            // marked children writes no nested elements.
            foreach (EntityIdentifier customizedViewTypePath in GetMarkedChildrenIdentifiers(entityIdentifier, "CustomizedViewTypePaths", context))
            {
                context.GetExporterInstance(customizedViewTypePath.Type).Write(customizedViewTypePath, "CustomizedViewTypePaths", writer, context);
            }
        }

        public override void MarkDependencies(CustomizedViewTypePath entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // HasParent is set only when a parent really exists, so a path with neither parent
            // stays top-level.
            EntityIdentifier parentCustomizedViewTypeIdentifier = GetParentCustomizedViewTypeIdentifier(entity, context);
            if (parentCustomizedViewTypeIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentCustomizedViewTypeIdentifier.Type).MarkForExport(parentCustomizedViewTypeIdentifier, context);
                AddMarkedChildEntity(parentCustomizedViewTypeIdentifier, "CustomizedViewTypePaths", entityIdentifier, context);
            }

            // Both kinds of parent use the same child list name. For example, a path P under view
            // type V and under path Q marks both V and Q, and P appears in each one's
            // "CustomizedViewTypePaths" list.
            EntityIdentifier parentCustomizedViewTypePathIdentifier = GetParentParentCustomizedViewTypePathIdentifier(entity, context);
            if (parentCustomizedViewTypePathIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentCustomizedViewTypePathIdentifier.Type).MarkForExport(parentCustomizedViewTypePathIdentifier, context);
                AddMarkedChildEntity(parentCustomizedViewTypePathIdentifier, "CustomizedViewTypePaths", entityIdentifier, context);
            }
        }

        public override void MarkChildren(CustomizedViewTypePath entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            foreach (EntityIdentifier childCustomizedViewTypePathIdentifier in GetChildCustomizedViewTypePathsIdentifiers(entity, context))
            {
                // Parents are marked with MarkForExport, but children use
                // MarkForExportWithChildren. Each child is filed under this path so that
                // WriteXmiObjectElements writes it nested here.
                context.GetExporterInstance(childCustomizedViewTypePathIdentifier.Type).MarkForExportWithChildren(childCustomizedViewTypePathIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "CustomizedViewTypePaths", childCustomizedViewTypePathIdentifier, context);
            }
        }

        public override string GetUuid(CustomizedViewTypePath entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }


        private IEnumerable<EntityIdentifier> GetChildCustomizedViewTypePathsIdentifiers(CustomizedViewTypePath entity, ExportContext context)
        {
            // When the context excludes this child collection, the method returns an empty
            // sequence and MarkChildren does nothing.
            if (!ExportChildEntities(entity, "CustomizedViewTypePaths", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            // This filter accepts every child, so only IgnoreChildByExport below can drop one.
            System.Func<CustomizedViewTypePath, bool> whereFilterByAttribute = childEntityInstance => true;
            // The result is filled eagerly, so callers get a fixed list taken when the method is
            // called.
            ICollection<EntityIdentifier> retVal = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (CustomizedViewTypePath childEntityInstance in entity.CustomizedViewTypePaths.Where(whereFilterByAttribute))
            {
                // The key names the owning type and its collection. A child for which the context
                // reports IgnoreChildByExport on its Id is skipped, together with everything below
                // it.
                if (!context.IgnoreChildByExport("CustomizedViewTypePath.CustomizedViewTypePaths", childEntityInstance.Id))
                {
                    EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    retVal.Add(childEntityIdentifier);
                }
            }

            return retVal;
        }


        public override string GetOuid(CustomizedViewTypePath entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }


        public override string GetCuid(CustomizedViewTypePath entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(CustomizedViewTypePath entity, ExportContext context)
        {
            // Reads the newest revision through the NHibernate session and returns its revision
            // point id. The result is -1 when none exists.
            CustomizedViewTypePathRevision customizedViewTypePathRevision = CustomizedViewTypePathRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (customizedViewTypePathRevision != null)
            {
                return customizedViewTypePathRevision.CustomizedViewTypePathRevisionPointId;
            }

            // RevisionId nicht gefunden
            return -1;
        }

        private static EntityIdentifier GetParentCustomizedViewTypeIdentifier(CustomizedViewTypePath entity, ExportContext context)
        {
            // The method returns null for a path that is not attached to a view type, and
            // MarkDependencies then skips that parent.
            CustomizedViewType parent = entity.CustomizedViewType;
            if (parent != null)
            {
                EntityIdentifier retVal = new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
                return retVal;
            }

            return null;
        }


        private static EntityIdentifier GetParentParentCustomizedViewTypePathIdentifier(CustomizedViewTypePath entity, ExportContext context)
        {
            // The path's parent path is null at the root of a path tree, which leaves only the
            // view type as a possible parent.
            CustomizedViewTypePath parent = entity.ParentCustomizedViewTypePath;

            if (parent != null)
            {
                EntityIdentifier retVal = new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
                return retVal;
            }

            return null;
        }
    }
}
