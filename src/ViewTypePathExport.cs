using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exports a view type path: its own values, the paths nested under it, and marks its owning
    /// view type and any parent path so the hierarchy can be rebuilt on import.
    /// </summary>
    public class ViewTypePathExport : EntityExportBase<ViewTypePath, ExportContext>
    {
        /// <summary>
        /// Writes the XML value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiValueAttributes(ViewTypePath entity, XmlWriter writer, ExportContext context)
        {
            // Uuid and bool values go through XmlConvert so they are written in XML schema form,
            // not in the culture-dependent format ToString would give.
            writer.WriteAttributeString("PathUuid", XmlConvert.ToString(entity.PathUuid));
            // These strings are written as they are; WriteAttributeString with a null value writes
            // an empty attribute rather than skipping it.
            writer.WriteAttributeString("NavigationProperty", entity.NavigationProperty);
            writer.WriteAttributeString("TargetElementFullName", entity.TargetElementFullName);
            writer.WriteAttributeString("IsProfileRelevant", XmlConvert.ToString(entity.IsProfileRelevant));
        }

        /// <summary>
        /// Writes the XML reference attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiReferenceAttributes(ViewTypePath entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreamReferences(ViewTypePath entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreams(ViewTypePath entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the XML object elements.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiObjectElements(ViewTypePath entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            {
                // Only children that MarkChildren registered under "ViewTypePaths" are written
                // here, so a nested path that was filtered out or ignored there never shows up in
                // the output.
                foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ViewTypePaths", context))
                {
                    // The exporter is picked by the child's runtime type, so a subclass of the
                    // path is written by its own exporter.
                    context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ViewTypePaths", writer, context);
                }
            }
        }

        /// <summary>
        /// Marks the dependencies.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void MarkDependencies(ViewTypePath entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            {
                // Mark ViewType as export.
                EntityIdentifier parentViewTypeIdentifier = GetParentViewTypeIdentifier(entity, context);
                // A path with no ViewType gets a null identifier from GetParentViewTypeIdentifier,
                // so only the parent path link applies.
                if (parentViewTypeIdentifier != null)
                {
                    // HasParent is set before the parent is marked, so the record is nested under its
                    // parent and not written as a top-level object.
                    entityIdentifier.HasParent = true;
                    context.GetExporterInstance(parentViewTypeIdentifier.Type).MarkForExport(parentViewTypeIdentifier, context);

                    // Add to marked entity dictionary to be referenced later as parent.
                    AddMarkedChildEntity(parentViewTypeIdentifier, "ViewTypePaths", entityIdentifier, context);
                }
            }

            {
                // A path can hang under a view type and, in addition, under another path; both
                // owners are marked and both record it as a child under the same "ViewTypePaths"
                // key.
                EntityIdentifier parentParentViewTypePathIdentifier = GetParentParentViewTypePathIdentifier(entity, context);
                // A top-level path has no parent path, so only the view type link applies.
                if (parentParentViewTypePathIdentifier != null)
                {
                    // Mark ViewTypePath as export.
                    entityIdentifier.HasParent = true;
                    // The parent path is only marked, not marked with children, so its other child
                    // paths are not pulled into the export through this link.
                    context.GetExporterInstance(parentParentViewTypePathIdentifier.Type).MarkForExport(parentParentViewTypePathIdentifier, context);

                    // Add to marked entity dictionary to be referenced later as parent.
                    AddMarkedChildEntity(parentParentViewTypePathIdentifier, "ViewTypePaths", entityIdentifier, context);
                }
            }
        }

        /// <summary>
        /// Marks the children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void MarkChildren(ViewTypePath entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            {
                // Marking with children makes the whole subtree below this path part of the
                // export, one level per call.
                foreach (EntityIdentifier childEntityIdentifier in GetChildViewTypePathsIdentifiers(entity, context))
                {
                    context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);

                    // Add to marked entity dictionary to be referenced later as parent.
                    AddMarkedChildEntity(entityIdentifier, "ViewTypePaths", childEntityIdentifier, context);
                }
            }
        }

        /// <summary>
        /// Gets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The UUID as string.</returns>
        public override string GetUuid(ViewTypePath entity, ExportContext context)
        {
            // Uuid, Ouid and Cuid are read straight from the entity here, while the customized
            // view type hands them off to the element exporter.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns the identifiers of the direct child paths to export, or none when the export
        /// settings leave out the "ViewTypePaths" collection.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildViewTypePathsIdentifiers(ViewTypePath entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ViewTypePaths", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // This filter accepts every child, so only IgnoreChildByExport below removes anything.
            bool childEntityFilter(ViewTypePath childEntityInstance)
            {
                return true;
            }
            var childEntityIdentifiers = new Collection<EntityIdentifier>();

            foreach (ViewTypePath childEntityInstance in entity.ViewTypePaths.Where(childEntityFilter))
            {
                // Children are skipped by database Id, under the key "ViewTypePath.ViewTypePaths"
                // (owner type and collection).
                if (!context.IgnoreChildByExport("ViewTypePath.ViewTypePaths", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntityIdentifiers.Add(childEntityIdentifier);
                }
            }

            return childEntityIdentifiers;
        }

        /// <summary>
        /// Gets the OUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The OUID as string.</returns>
        public override string GetOuid(ViewTypePath entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null when the path has no owning view type.
        /// </summary>
        private static EntityIdentifier GetParentViewTypeIdentifier(ViewTypePath entity, ExportContext context)
        {
            var parentInstance = entity.ViewType;
            if (parentInstance != null)
            {
                return new EntityIdentifier(parentInstance.GetType(), EntityManager.GetIdentifier(parentInstance, context));
            }

            return null;
        }

        /// <summary>
        /// Gets the CUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The CUID as string.</returns>
        public override string GetCuid(ViewTypePath entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns null for a top-level path with no parent path.
        /// </summary>
        private static EntityIdentifier GetParentParentViewTypePathIdentifier(ViewTypePath entity, ExportContext context)
        {
            var parentInstance = entity.ParentViewTypePath;
            if (parentInstance != null)
            {
                return new EntityIdentifier(parentInstance.GetType(), EntityManager.GetIdentifier(parentInstance, context));
            }

            return null;
        }
    }
}
