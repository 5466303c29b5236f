using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exporter for diagram elements. Base element members are delegated to the element exporter,
    /// so this class only adds SubtypeName, the SemanticElement reference and the
    /// DiagramElementProperties children.
    /// </summary>
    public class IDiagramElementExport : EntityExportBase<IDiagramElement, ExportContext>
    {
        #region WriteMembers()

        /// <summary>
        /// Writes the string, boolean and numeric attribute values of an entity to the XML stream.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiValueAttributes(IDiagramElement entity, XmlWriter writer, ExportContext context)
        {
            // The element attributes are written first, so the base element part of the XML stays
            // the same for every element subtype.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // SubtypeName is written without an ExportProperty check, so it is always present. A
            // null value goes through WriteAttributeString as it stands.
            writer.WriteAttributeString("SubtypeName", entity.SubtypeName);
        }

        /// <summary>
        /// Writes the associated object attributes of an entity to the XML stream.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiReferenceAttributes(IDiagramElement entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The same ExportReferenceEntity check gates marking in
            // GetAssociatedSemanticElementIdentifier. This keeps the written reference and the
            // marked target in step, so no id is written for an entity that was never marked.
            if (ExportReferenceEntity(entity, "SemanticElement", context)
                && (entity.SemanticElement != null))
            {
                // The id comes from the element exporter because the semantic element is an
                // IElement, whatever its concrete type.
                writer.WriteAttributeString(
                    "SemanticElement", context.IElementExportInstance.GetXmiId(entity.SemanticElement, context));
            }
        }

        /// <summary>
        /// Writes XML references of FileStreams to entity attributes.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteFileStreamReferences(
            IDiagramElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the associated FileStreams to entity XML.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteFileStreams(
            IDiagramElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes entity child XML items.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiObjectElements(
            IDiagramElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Base element children are written before the properties, so their order in the XML
            // follows the base-first layout.
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // Only children recorded by MarkChildren through AddMarkedChildEntity are written
            // here. If a property is not marked in the analyze pass, it is silently absent from
            // the output.
            foreach (EntityIdentifier diagramElementPropertiesIdentifier in
                GetMarkedChildrenIdentifiers(entityIdentifier, "DiagramElementProperties", context))
            {
                // The exporter is looked up by the child's runtime type, so subtypes of
                // IDiagramElementProperty get their own writer.
                context.GetExporterInstance(diagramElementPropertiesIdentifier.Type).Write(
                    diagramElementPropertiesIdentifier, "DiagramElementProperties", writer, context);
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
        public override void MarkDependencies(IDiagramElement entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // This is null when reference export is disabled or no semantic element is set. In
            // either case nothing is marked.
            EntityIdentifier semanticElementIdentifier = GetAssociatedSemanticElementIdentifier(entity, context);
            if (semanticElementIdentifier != null)
            {
                // MarkForExport is used rather than MarkForExportWithChildren, so only the
                // referenced element itself is pulled in, not its subtree.
                context.GetExporterInstance(semanticElementIdentifier.Type).MarkForExport(
                    semanticElementIdentifier, context);
            }
        }

        /// <summary>
        /// Marks child relations of an entity for export.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="context">The context for export.</param>
        public override void MarkChildren(IDiagramElement entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

            // Each property is marked together with its own children and then registered under
            // this element. WriteXmiObjectElements relies on that registration to write it.
            foreach (EntityIdentifier diagramElementPropertiesIdentifier in 
                GetChildDiagramElementPropertiesIdentifiers(entity, context))
            {
                context.GetExporterInstance(diagramElementPropertiesIdentifier.Type).MarkForExportWithChildren(
                    diagramElementPropertiesIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "DiagramElementProperties", diagramElementPropertiesIdentifier, context);
            }
        }
        
        public override string GetUuid(IDiagramElement entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the identifiers of the DiagramElementProperties associated with the specified IDiagramElement.
        /// </summary>
        /// <param name="entity">The <see cref="IDiagramElement"/> to process.</param>
        /// <param name="context">The <see cref="ExportContext"/>.</param>
        /// <returns>
        /// An enumerable collection containing the identifiers of the DiagramElementProperties
        /// associated with the specified IDiagramElement.
        /// </returns>
        private IEnumerable<EntityIdentifier> GetChildDiagramElementPropertiesIdentifiers(
            IDiagramElement entity, ExportContext context)
        {
            // When child export is switched off for this relation, an empty list is returned, so
            // no properties are marked or written.
            if (!ExportChildEntities(entity, "DiagramElementProperties", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // The filter accepts every child. It only takes effect if the lambda is changed.
            Func<IDiagramElementProperty, bool> filter = childEntityInstance => true;

            var childEntityIdentifiers = new Collection<EntityIdentifier>();

            foreach (IDiagramElementProperty childEntityInstance in entity.DiagramElementProperties.Where(filter))
            {
                // Children listed in the context's ignore list for this relation are skipped by
                // Id, so they are neither marked nor written.
                if (context.IgnoreChildByExport("IDiagramElement.DiagramElementProperties", childEntityInstance.Id))
                {
                    continue;
                }

                var entityIdentifier = new EntityIdentifier(
                    childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiers.Add(entityIdentifier);
            }

            // The result is a materialized collection, so callers can enumerate it more than once
            // without reloading the children.
            return childEntityIdentifiers;
        }

        public override string GetOuid(IDiagramElement entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IDiagramElement entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        public override long GetLastRevisionId(IDiagramElement entity, ExportContext context)
        {
            IDiagramElementRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            // -1 stands for "no revision exists". Callers must treat it as absent rather than as a
            // real revision point id.
            return entityRevision == null ? -1 : entityRevision.IDiagramElementRevisionPointId;
        }

        /// <summary>
        /// Gets the identifier of the SemanticElement associated with an entity.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="context">The context for export.</param>
        /// <returns>The identifier of the SemanticElement or null if dependency export is disabled.</returns>
        private EntityIdentifier GetAssociatedSemanticElementIdentifier(IDiagramElement entity, ExportContext context)
        {
            // This returns null in two cases: when the reference is not exported, and when
            // SemanticElement is null. Callers cannot tell these apart.
            if (!ExportReferenceEntity(entity, "SemanticElement", context))
            {
                return null;
            }

            IElement entityInstance = entity.SemanticElement;
            return entityInstance != null
                       ? new EntityIdentifier(
                             entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context))
                       : null;
        }

        #endregion
    }
}
