namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;
    using System.ComponentModel;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using log4net;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;

        
                
    /// <summary>
    /// Editor class for creating the Exports for instances of the ViewTypeComposition entity class
    /// </summary>
    public class ViewTypeCompositionExport : EntityExportBase<ViewTypeComposition, ExportContext>
    {
        

        /// <summary>
        /// Writes all XMI value attributes to the XML writer instance.
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="writer">the XML writer that will be used.</param>
        /// <param name="context">the current Export context.</param>
        public override void WriteXmiValueAttributes(ViewTypeComposition entity, XmlWriter writer, ExportContext context)
        {
         
            // XmlConvert gives culture-independent text for the UUID and the two flags.
            // ChildRoleName is written exactly as it is.
            writer.WriteAttributeString("ChildRoleName", entity.ChildRoleName);
            writer.WriteAttributeString("CompositionUuid", XmlConvert.ToString(entity.CompositionUuid));
            writer.WriteAttributeString("IsProfileRelevant", XmlConvert.ToString(entity.IsProfileRelevant));
            writer.WriteAttributeString("IsManualComposition", XmlConvert.ToString(entity.IsManualComposition));
        }

        /// <summary>
        /// Writes all XMI reference attributes to the XML writer instance.
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="writer">the XML writer that will be used.</param>
        /// <param name="context">the current Export context.</param>
        public override void WriteXmiReferenceAttributes(ViewTypeComposition entity, XmlWriter writer, ExportContext context)
        {
         
            // The child view type is written as an XMI id reference instead of being nested. That
            // reference resolves only because MarkDependencies also marks the child view type for
            // export.
            writer.WriteAttributeString("ChildViewType", context.ViewTypeExportInstance.GetXmiId(entity.ChildViewType, context));
        }

        /// <summary>
        /// Writes all XMI stream references to file streams to the XML writer instance.
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="entityIdentifier">the Export entity identifier.</param>
        /// <param name="writer">the XML writer that will be used.</param>
        /// <param name="context">the current Export context.</param>
        public override void WriteFileStreamReferences(ViewTypeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
         
        }

        /// <summary>
        /// Writes all file streams that are attached to this instance of the ViewTypeComposition entity class.
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="entityIdentifier">the Export entity identifier.</param>
        /// <param name="writer">the XML writer that will be used.</param>
        /// <param name="context">the current Export context.</param>
        public override void WriteFileStreams(ViewTypeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
         
        }

        /// <summary>
        /// Writes all element based dependencies to other instances of the ViewTypeComposition entity class.
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="entityIdentifier">the Export entity identifier.</param>
        /// <param name="writer">the XML writer that will be used.</param>
        /// <param name="context">the current Export context.</param>
        public override void WriteXmiObjectElements(ViewTypeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
}
  
      #region Dependencies Implementation
        
        /// <summary>
        /// Marks all associated entity instances that must be also be exported
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="entityIdentifier">the Export entity identifier.</param>
        /// <param name="context">the current Export context.</param>
        public override void MarkDependencies(ViewTypeComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The parent view type is dereferenced without a null check, so a composition with no
            // parent view type makes the next use of the identifier throw.
            EntityIdentifier parentParentViewTypeIdentifier = GetParentParentViewTypeIdentifier(entity, context);
            // HasParent records ownership by the parent view type, so this composition is written
            // nested under the parent's "ChildViewTypeCompositions" role.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentParentViewTypeIdentifier.Type).MarkForExport(parentParentViewTypeIdentifier, context);
            // This role name must match the one ViewTypeExport uses when it writes the
            // compositions, or this composition is never emitted.
            this.AddMarkedChildEntity(parentParentViewTypeIdentifier, "ChildViewTypeCompositions", entityIdentifier, context);
            // The child view type is only referenced, not owned. So it is marked for export
            // without a parent link, which makes its own MarkDependencies nest it under its
            // component.
            EntityIdentifier associatedChildViewTypeIdentifier = GetAssociatedChildViewTypeIdentifier(entity, context);
            // If the composition has no child view type, the identifier is null and nothing is marked.
            if (associatedChildViewTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedChildViewTypeIdentifier.Type).MarkForExport(associatedChildViewTypeIdentifier, context);
            }
        }

        /// <summary>
        /// Marks all child entity instances that must also be exported
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="context">the current Export context.</param>
        public override void MarkChildren(ViewTypeComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

  
        /// <summary>
        /// Gets the UUID for the entity instance, if supported by entity class
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="context">the current Export context.</param>
        public override string GetUuid(ViewTypeComposition entity, ExportContext context)
        {
            return null;
        }
  
  /// <summary>
  /// This returns null when the composition has no parent view type. MarkDependencies relies on it
  /// being set.
  /// </summary>
  private static EntityIdentifier GetParentParentViewTypeIdentifier(ViewTypeComposition entity, ExportContext context)
        {
            ViewType parentParentViewTypeEntity = entity.ParentViewType;
            if(parentParentViewTypeEntity != null)
            {
                return new EntityIdentifier(parentParentViewTypeEntity.GetType(), EntityManager.GetIdentifier(parentParentViewTypeEntity, context));
            }
            return null;
        }
  
  
        /// <summary>
        /// Gets the OUID for the entity instance, if supported by entity class
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="context">the current Export context.</param>
        public override string GetOuid(ViewTypeComposition entity, ExportContext context)
        {
            return null;
        }
  
        /// <summary>
        /// This returns null when the composition has no child view type.
        /// </summary>
        private EntityIdentifier GetAssociatedChildViewTypeIdentifier(ViewTypeComposition entity, ExportContext context)
        {
            ViewType associatedChildViewTypeEntity = entity.ChildViewType;
            if(associatedChildViewTypeEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedChildViewTypeEntity.GetType(), EntityManager.GetIdentifier(associatedChildViewTypeEntity, context));
        }
  
        /// <summary>
        /// Gets the CUID for the entity instance, if supported by entity class
        /// </summary>
        /// <param name="entity">the entity instance that will be written as a XMI Export element.</param>
        /// <param name="context">the current Export context.</param>
        public override string GetCuid(ViewTypeComposition entity, ExportContext context)
        {
            return null;
        }
  

    #endregion
    }
}
