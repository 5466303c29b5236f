using System;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exporter for domain dependencies. Relationship members are delegated to the
    /// depends-relationship exporter, and this class adds SubtypeName, TemplateName, the
    /// DomainDependencyProperties children and extra marking for reference subtypes.
    /// </summary>
    public class IDomainDependencyExport : EntityExportBase<IDomainDependency, ExportContext>
    {
        #region WriteMembers()

        /// <summary>
        /// Writes the string, boolean and numeric attribute values of an entity to the XML stream.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiValueAttributes(IDomainDependency entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // SubtypeName is always written, while TemplateName below is written only if it is
            // enabled and not null. On import, a missing TemplateName therefore means null or
            // excluded.
            writer.WriteAttributeString("SubtypeName", entity.SubtypeName);
            
            if (ExportProperty("TemplateName", context) && entity.TemplateName != null)
            {
                writer.WriteAttributeString("TemplateName", entity.TemplateName);
            }
        }

        /// <summary>
        /// Writes the associated object attributes of an entity to the XML stream.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiReferenceAttributes(
            IDomainDependency entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes XML references of FileStreams to entity attributes.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteFileStreamReferences(
            IDomainDependency entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(
                entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the associated FileStreams to entity XML.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteFileStreams(
            IDomainDependency entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes entity child XML items.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiObjectElements(
            IDomainDependency entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(
                entity, entityIdentifier, writer, context);

            // This writes only properties registered by AddMarkedChildEntity during
            // MarkDependencies. It must stay in step with that method.
            foreach (EntityIdentifier domainDependencyPropertiesIdentifier in GetMarkedChildrenIdentifiers(
                entityIdentifier, "DomainDependencyProperties", context))
            {
                context.GetExporterInstance(domainDependencyPropertiesIdentifier.Type).Write(
                    domainDependencyPropertiesIdentifier, "DomainDependencyProperties", writer, context);
            }
        }

        #endregion

        #region AnalyzeMembers()

        /// <summary>
        /// Marks other relations as well as 
        /// hierarchy information member for export.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="context">The context for export.</param>
        public override void MarkDependencies(
            IDomainDependency entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // Unlike the diagram element exporter, properties are marked here in MarkDependencies
            // rather than MarkChildren. They are therefore collected even when this dependency is
            // marked without children.
            foreach (EntityIdentifier DomainDependencyPropertiesIdentifier in
                GetChildDomainDependencyPropertiesIdentifiers(entity, context))
            {
                context.GetExporterInstance(DomainDependencyPropertiesIdentifier.Type).MarkForExportWithChildren(
                    DomainDependencyPropertiesIdentifier, context);
                // This registers the property under this dependency, so WriteXmiObjectElements can
                // find and write it.
                AddMarkedChildEntity(
                    entityIdentifier, "DomainDependencyProperties",
                    DomainDependencyPropertiesIdentifier, context);
            }
        }

        /// <summary>
        /// Marks child relations of an entity for export.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="context">The context for export.</param>
        public override void MarkChildren(
            IDomainDependency entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // MarkChildren adds nothing of its own here, because the properties are already
            // handled in MarkDependencies.
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Gets the Uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="context">The context for export.</param>
        public override string GetUuid(IDomainDependency entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IDomainDependency entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildDomainDependencyPropertiesIdentifiers(IDomainDependency entity, ExportContext context)
        {
            // Disabled child export yields an empty sequence, so no properties are marked or
            // written.
            if (!ExportChildEntities(entity, "DomainDependencyProperties", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // The filter accepts every child, so only the ignore list below excludes any.
            Func<IDomainDependencyProperty, bool> filter = childEntityInstance => true;
            System.Collections.ObjectModel.Collection<EntityIdentifier> childEntityIdentifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();

            foreach (IDomainDependencyProperty childEntityInstance in
                entity.DomainDependencyProperties.Where(filter))
            {
                // Children in the ignore list for this relation are skipped by their Id.
                if (context.IgnoreChildByExport(
                    "IDomainDependency.DomainDependencyProperties", childEntityInstance.Id))
                {
                    continue;
                }

                var entityIdentifier = new EntityIdentifier(
                    childEntityInstance.GetType(),
                    EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiers.Add(entityIdentifier);
            }

            return childEntityIdentifiers;
        }

        public override string GetCuid(IDomainDependency entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        public override long GetLastRevisionId(IDomainDependency entity, ExportContext context)
        {
            IDomainDependencyRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            // -1 means the dependency has no revision.
            return entityRevision == null ? -1 : entityRevision.IDomainDependencyRevisionPointId;
        }

        /// <summary>
        /// Marks additional entities for export that are directly related.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="context">The context for export.</param>
        public override void MarkAdditionalDependencies(
            IDomainDependency entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            // SubtypeName is compared against full wrapper type names. Any other subtype, or a
            // renamed type, adds no extra marking.
            string templateName = entity.SubtypeName;
            if (templateName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference"
                || templateName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference")
            {
                // The server element, when set, is pulled in only for a full export. In other export
                // states, only the relationship itself goes out.
                if (entity.ServerElement != null && IsExportStateFullExport(entityIdentifier, context))
                {
                    EntityIdentifier serverElementIdentifier = new EntityIdentifier(
                        entity.ServerElement.GetType(), EntityManager.GetIdentifier(entity.ServerElement, context));
                    // The server element is marked with its children, so the whole referenced
                    // requirement or use case subtree is exported.
                    context.GetExporterInstance(serverElementIdentifier.Type).MarkForExportWithChildren(serverElementIdentifier, context);
                }
            }
        }

        #endregion
    }
}
