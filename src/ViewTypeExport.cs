namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Linq;
    using System.Xml;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using log4net;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;

        
                
    /// <summary>
    /// Editor class for creating the Exports for instances of the ViewType entity class
    /// </summary>
    public class ViewTypeExport : EntityExportBase<ViewType, ExportContext>
    {
        

        /// <summary>
        /// Writes all XMI value attributes to the XML writer instance.
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="writer">the XML writer that will be used.</param>
        /// <param name="context">the current Export context.</param>
        public override void WriteXmiValueAttributes(ViewType entity, XmlWriter writer, ExportContext context)
        {
         
            // Only value attributes are written here; references to other view types are written
            // by WriteXmiReferenceAttributes, which this class leaves empty.
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("Type", entity.Type);
            // XmlConvert gives the culture-independent XML form of the flag, so the value reads
            // back the same whatever the exporting machine's locale is.
            writer.WriteAttributeString("IsProfileRelevant", XmlConvert.ToString(entity.IsProfileRelevant));
            writer.WriteAttributeString("FullyQualifiedName", entity.FullyQualifiedName);
            // XmlConvert writes the UUID in its canonical string form, so the importer can parse
            // it back into the same value.
            writer.WriteAttributeString("ViewUuid", XmlConvert.ToString(entity.ViewUuid));
        }

        /// <summary>
        /// Writes all XMI reference attributes to the XML writer instance.
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="writer">the XML writer that will be used.</param>
        /// <param name="context">the current Export context.</param>
        public override void WriteXmiReferenceAttributes(ViewType entity, XmlWriter writer, ExportContext context)
        {
         
        }

        /// <summary>
        /// Writes all XMI stream references to file streams to the XML writer instance.
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="entityIdentifier">the Export entity identifier.</param>
        /// <param name="writer">the XML writer that will be used.</param>
        /// <param name="context">the current Export context.</param>
        public override void WriteFileStreamReferences(ViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
         
        }

        /// <summary>
        /// Writes all file streams that are attached to this instance of the ViewType entity class.
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="entityIdentifier">the Export entity identifier.</param>
        /// <param name="writer">the XML writer that will be used.</param>
        /// <param name="context">the current Export context.</param>
        public override void WriteFileStreams(ViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
         
        }

        /// <summary>
        /// Writes all element based dependencies to other instances of the ViewType entity class.
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="entityIdentifier">the Export entity identifier.</param>
        /// <param name="writer">the XML writer that will be used.</param>
        /// <param name="context">the current Export context.</param>
        public override void WriteXmiObjectElements(ViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
         
            // Children are written in a fixed order: attributes, commands, extensions,
            // compositions, then paths. Only identifiers that MarkChildren recorded under each
            // role name are written here, so a role left unmarked produces no elements.
            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ViewAttributes", context))
            {
                // The exporter is looked up from the child's runtime type rather than fixed to one
                // class, so a derived child type is written by its own exporter.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ViewAttributes", writer, context);
            }

            // The role name string must match the one used in MarkChildren, or the marked commands
            // are never found and are silently left out.
            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "CommandTypes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "CommandTypes", writer, context);
            }

            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ExtendedViewTypes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ExtendedViewTypes", writer, context);
            }

            // The compositions written here reference their child view type by XMI id. Those child
            // view types are marked for export by ViewTypeCompositionExport.MarkDependencies.
            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ChildViewTypeCompositions", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ChildViewTypeCompositions", writer, context);
            }

            foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ViewTypePaths", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ViewTypePaths", writer, context);
            }
        }
  
      #region Dependencies Implementation
        
        /// <summary>
        /// Marks all associated entity instances that must be also be exported
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="entityIdentifier">the Export entity identifier.</param>
        /// <param name="context">the current Export context.</param>
        public override void MarkDependencies(ViewType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // If the view type has no component, GetParentComponentIdentifier returns null
            // and no parent is marked.
            EntityIdentifier parentComponentIdentifier = GetParentComponentIdentifier(entity, context);
            if (parentComponentIdentifier == null)
            {
                return;
            }
            // HasParent is set before the parent is marked, which records that this view type is
            // owned by its component.
            entityIdentifier.HasParent = true;
            // The parent is marked with MarkForExport, not MarkForExportWithChildren, so the
            // component alone is pulled in and not every other view type it holds.
            context.GetExporterInstance(parentComponentIdentifier.Type).MarkForExport(parentComponentIdentifier, context);
            // This registers the view type under the parent's "ViewTypes" role, so the parent's
            // object-element pass can write it nested inside itself.
            this.AddMarkedChildEntity(parentComponentIdentifier, "ViewTypes", entityIdentifier, context);
        }

        /// <summary>
        /// Marks all child entity instances that must also be exported
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="context">the current Export context.</param>
        public override void MarkChildren(ViewType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Each child is marked together with its own children, and then registered under the
            // role name that WriteXmiObjectElements reads back.
            foreach (EntityIdentifier childViewAttributesEntityIdentifier in this.GetChildViewAttributesIdentifiers(entity, context))
            {
                // Calling MarkForExportWithChildren makes the marking recursive, so grandchildren
                // such as a composition's parts are also marked.
                context.GetExporterInstance(childViewAttributesEntityIdentifier.Type).MarkForExportWithChildren(childViewAttributesEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ViewAttributes", childViewAttributesEntityIdentifier, context);
            }

            foreach (EntityIdentifier childCommandTypesEntityIdentifier in this.GetChildCommandTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childCommandTypesEntityIdentifier.Type).MarkForExportWithChildren(childCommandTypesEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "CommandTypes", childCommandTypesEntityIdentifier, context);
            }

            foreach (EntityIdentifier childExtendedViewTypesEntityIdentifier in this.GetChildExtendedViewTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childExtendedViewTypesEntityIdentifier.Type).MarkForExportWithChildren(childExtendedViewTypesEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ExtendedViewTypes", childExtendedViewTypesEntityIdentifier, context);
            }

            foreach (EntityIdentifier childChildViewTypeCompositionsEntityIdentifier in this.GetChildChildViewTypeCompositionsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childChildViewTypeCompositionsEntityIdentifier.Type).MarkForExportWithChildren(childChildViewTypeCompositionsEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ChildViewTypeCompositions", childChildViewTypeCompositionsEntityIdentifier, context);
            }

            foreach (EntityIdentifier childViewTypePathsEntityIdentifier in this.GetChildViewTypePathsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childViewTypePathsEntityIdentifier.Type).MarkForExportWithChildren(childViewTypePathsEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ViewTypePaths", childViewTypePathsEntityIdentifier, context);
            }
        }

  
        /// <summary>
        /// Gets the UUID for the entity instance, if supported by entity class
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="context">the current Export context.</param>
        public override string GetUuid(ViewType entity, ExportContext context)
        {
            // A view type supplies no UUID, OUID or CUID through these hooks. Its ViewUuid is
            // written as an ordinary value attribute instead.
            return null;
        }
  
        private IEnumerable<EntityIdentifier> GetChildViewAttributesIdentifiers(ViewType entity, ExportContext context)
        {
            // ExportChildEntities lets the context turn off a whole child role for this entity.
            // When it does, an empty sequence is returned and nothing under that role is marked.
            if(!this.ExportChildEntities(entity, "ViewAttributes", context))
            {
               return Enumerable.Empty<EntityIdentifier>();
            }

            // This filter accepts every child, so it currently filters nothing. Any real selection
            // comes from the per-id IgnoreChildByExport check below.
            Func<ViewAttribute, bool> childFilter = childEntityInstance => true;
            Collection<EntityIdentifier> childEntityIdentifierCollection = new Collection<EntityIdentifier>();
            foreach (ViewAttribute viewAttribute in entity.ViewAttributes.Where(childFilter))
            {
                // The key is the owner type and the role joined with a dot. Renaming either breaks
                // any ignore rules keyed on the old string.
                if(context.IgnoreChildByExport("ViewType.ViewAttributes", viewAttribute.Id))
                {
                   continue;
                }

                // The identifier pairs the runtime type with the id from EntityManager, so the
                // same entity resolves to the same identifier across both the marking and writing
                // passes.
                EntityIdentifier viewAttributeIdentifier = new EntityIdentifier(viewAttribute.GetType(), EntityManager.GetIdentifier(viewAttribute, context));
                childEntityIdentifierCollection.Add(viewAttributeIdentifier);
            }
            // The list is fully built before it is returned, so the caller's loop does not depend
            // on the source collection staying unchanged while it runs.
            return childEntityIdentifierCollection;
        }
  
        private IEnumerable<EntityIdentifier> GetChildCommandTypesIdentifiers(ViewType entity, ExportContext context)
        {
            // This follows the same disable-then-ignore pattern as view attributes, using the
            // "CommandTypes" role and its "ViewType.CommandTypes" ignore key.
            if(!this.ExportChildEntities(entity, "CommandTypes", context))
            {
               return Enumerable.Empty<EntityIdentifier>();
            }

            Func<ViewCommandType, bool> childFilter = childEntityInstance => true;
            Collection<EntityIdentifier> childEntityIdentifierCollection = new Collection<EntityIdentifier>();
            foreach (ViewCommandType childCommandTypeItem in entity.CommandTypes.Where(childFilter))
            {
                if(context.IgnoreChildByExport("ViewType.CommandTypes", childCommandTypeItem.Id))
                {
                   continue;
                }

                EntityIdentifier childCommandTypeItemIdentifier = new EntityIdentifier(childCommandTypeItem.GetType(), EntityManager.GetIdentifier(childCommandTypeItem, context));
                childEntityIdentifierCollection.Add(childCommandTypeItemIdentifier);
            }
            return childEntityIdentifierCollection;
        }
  
  
        /// <summary>
        /// Gets the OUID for the entity instance, if supported by entity class
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="context">the current Export context.</param>
        public override string GetOuid(ViewType entity, ExportContext context)
        {
            return null;
        }
  
        private IEnumerable<EntityIdentifier> GetChildExtendedViewTypesIdentifiers(ViewType entity, ExportContext context)
        {
            // The role string here must stay identical to the one used in MarkChildren and
            // WriteXmiObjectElements.
            if(!this.ExportChildEntities(entity, "ExtendedViewTypes", context))
            {
               return Enumerable.Empty<EntityIdentifier>();
            }

            Func<ViewTypeExtension, bool> childFilter = childEntityInstance => true;
            Collection<EntityIdentifier> childEntityIdentifierCollection = new Collection<EntityIdentifier>();
            foreach (ViewTypeExtension extendedViewTypeItem in entity.ExtendedViewTypes.Where(childFilter))
            {
                if(context.IgnoreChildByExport("ViewType.ExtendedViewTypes", extendedViewTypeItem.Id))
                {
                   continue;
                }

                EntityIdentifier extendedViewTypeItemIdentifier = new EntityIdentifier(extendedViewTypeItem.GetType(), EntityManager.GetIdentifier(extendedViewTypeItem, context));
                childEntityIdentifierCollection.Add(extendedViewTypeItemIdentifier);
            }
            return childEntityIdentifierCollection;
        }
  
        /// <summary>
        /// Gets the CUID for the entity instance, if supported by entity class
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="context">the current Export context.</param>
        public override string GetCuid(ViewType entity, ExportContext context)
        {
            return null;
        }
  
        private IEnumerable<EntityIdentifier> GetChildChildViewTypeCompositionsIdentifiers(ViewType entity, ExportContext context)
        {
            // The doubled "Child" in the method name comes from joining the "Child" prefix with
            // the role name "ChildViewTypeCompositions".
            if(!this.ExportChildEntities(entity, "ChildViewTypeCompositions", context))
            {
               return Enumerable.Empty<EntityIdentifier>();
            }

            Func<ViewTypeComposition, bool> childFilter = childEntityInstance => true;
            Collection<EntityIdentifier> childEntityIdentifierCollection = new Collection<EntityIdentifier>();
            foreach (ViewTypeComposition childViewTypeComposition in entity.ChildViewTypeCompositions.Where(childFilter))
            {
                if(context.IgnoreChildByExport("ViewType.ChildViewTypeCompositions", childViewTypeComposition.Id))
                {
                   continue;
                }

                EntityIdentifier childViewTypeCompositionIdentifier = new EntityIdentifier(childViewTypeComposition.GetType(), EntityManager.GetIdentifier(childViewTypeComposition, context));
                childEntityIdentifierCollection.Add(childViewTypeCompositionIdentifier);
            }
            return childEntityIdentifierCollection;
        }

        private IEnumerable<EntityIdentifier> GetChildViewTypePathsIdentifiers(ViewType entity, ExportContext context)
        {
            // Paths follow the same pattern, with the ignore key "ViewType.ViewTypePaths".
            if(!this.ExportChildEntities(entity, "ViewTypePaths", context))
            {
               return Enumerable.Empty<EntityIdentifier>();
            }

            Func<ViewTypePath, bool> childFilter = childEntityInstance => true;
            Collection<EntityIdentifier> childEntityIdentifierCollection = new Collection<EntityIdentifier>();
            foreach (ViewTypePath viewTypePath in entity.ViewTypePaths.Where(childFilter))
            {
                if(context.IgnoreChildByExport("ViewType.ViewTypePaths", viewTypePath.Id))
                {
                   continue;
                }

                EntityIdentifier viewTypePathIdentifier = new EntityIdentifier(viewTypePath.GetType(), EntityManager.GetIdentifier(viewTypePath, context));
                childEntityIdentifierCollection.Add(viewTypePathIdentifier);
            }
            return childEntityIdentifierCollection;
        }
  

        /// <summary>
        /// This returns null when the view type has no component. Callers must handle that case
        /// before using the result.
        /// </summary>
        private static EntityIdentifier GetParentComponentIdentifier(ViewType entity, ExportContext context)
        {
            Component parentComponentEntity = entity.Component;
            if(parentComponentEntity != null)
            {
                return new EntityIdentifier(parentComponentEntity.GetType(), EntityManager.GetIdentifier(parentComponentEntity, context));
            }
            return null;
        }
  

    #endregion
    }
}
