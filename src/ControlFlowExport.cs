namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
   using System;
   using System.Xml;
   
   #region Class ControlFlowExport
   /// <summary>
   /// This class provides the export functionalities for instances of <see cref="ControlFlow"/>.
   /// You should only call the public methods on the export context object (<see cref="ExportContext"/>) expect in
   /// the <see cref="XmiGenerator{EntityType,ExportContext}.StartExport"/> or
   ///  <see cref="XmiGenerator{EntityType,ExportContext}.StartExportList"/> methods!
   /// All other methods of this class which are not overridden or defindes as class members of this as abstract are for 
   /// internal usage only and you should not call them directly. For this export you will find special 
   /// hints on methods that you should at most call in this class.
   /// </summary>
   public class ControlFlowExport 
        : EntityExportBase<ControlFlow, ExportContext> // Base export class for xmi serialization
   {
      #region XMI serialization
      /// <summary>
      /// Writes the XMI value attributes of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiValueAttributes(ControlFlow entity, XmlWriter writer, ExportContext context)
      {
         // Shared attributes from the IElement export come first, then the sequencing-link fields.
         context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
         
         // The relationship type is written through the context's enum converter, so the names
         // match the export format and not the CLR enum names.
         writer.WriteAttributeString("RelationshipType", context.XmlEnumConvert.ToString(entity.RelationshipType));
         // XmlConvert writes booleans as lowercase true/false, which are valid XML schema values.
         writer.WriteAttributeString("IsLoopBack", XmlConvert.ToString(entity.IsLoopBack));
         // DelayDuration only has meaning with DelayDurationUnit on the next line. The two are
         // always written together.
         writer.WriteAttributeString("DelayDuration", XmlConvert.ToString(entity.DelayDuration));
         writer.WriteAttributeString("DelayDurationUnit", context.XmlEnumConvert.ToString(entity.DelayDurationUnit));
      }
      
      /// <summary>
      /// Writes the XMI reference attributes of the entity to the export file.
      /// <para/>
      /// Call the mark methods of <see cref="ExportContext"/> to mark child entities and dependant objects.
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiReferenceAttributes(ControlFlow entity, XmlWriter writer, ExportContext context)
      {
         // Shared references are written before SourceActivity.
         context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
         
         // The source activity is written as an XMI id. MarkDependencies marks it so the reference
         // resolves in the same file.
         writer.WriteAttributeString("SourceActivity", context.ActivityExportInstance.GetXmiId(entity.SourceActivity, context));
      }

      /// <summary>
      /// Writes the FileStreamReference of all attached LargeObjects
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteFileStreamReferences(ControlFlow entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         // There are no large objects beyond those of the IElement part.
         context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// Writes the XMI Streaming blobs of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteFileStreams(ControlFlow entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         // Streamed blobs, if any, belong to the IElement part.
         context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// Writes the XMI value elements of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiObjectElements(ControlFlow entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         // This type has no nested object elements of its own.
         context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

      }

      #endregion

      #region XMI serialization helpers
      
      /// <summary>
      /// Marks the entities dependencies for being exported that must be exported after the current entity.
      /// <para/>
      /// This is required if an entity references another (The actual class contains a reference (clsXY) to an ExportEntityRoot
      /// , which could not be contained to the current stream).
      /// The child entities (entites of the current entity) should be exported always. This method should only mark such entities
      /// for export which are considered to be roots - They must not be exported but are marked if possible.
      /// <para/>
      /// </summary>
      /// <param name="entity">The entity to be exported</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="context">The actual export context</param>
      public override void MarkDependencies(ControlFlow entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // Dependencies of the IElement part are marked first, then the source activity.
         context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
         
         // Only the source activity is marked here. TargetActivity is resolved by the separate
         // parent helper.
         EntityIdentifier associatedSourceActivityIdentifier = this.GetAssociatedSourceActivityIdentifier(entity, context);
         // The exporter is looked up by the identifier's runtime type, so derived activity types
         // are handled by their own exporter.
         if (associatedSourceActivityIdentifier != null)
            context.GetExporterInstance(associatedSourceActivityIdentifier.Type).MarkForExport(associatedSourceActivityIdentifier, context);
      }
      
      /// <summary>
      /// Marks the entities children for being exported.
      /// </summary>
      /// <param name="entity">The entity to be exported</param>
      /// <param name="entityIdentifier">The entityIdentifier of the current entity</param>
      /// <param name="context">The actual export context</param>
      public override void MarkChildren(ControlFlow entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // Children are only those of the IElement part.
         context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
      }
      
      /// <summary>
      /// Gets the UUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The UUID as a string</returns>
      public override string GetUuid(ControlFlow entity, ExportContext context)
      {
         // Identifiers come from the IElement export, so a control flow shares them with its
         // IElement part.
         return context.IElementExportInstance.GetUuid(entity, context);
      }

      /// <summary>
      /// Gets the identifier of the parent entity, <c>null</c> if there is no parent
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>An instance of <see cref="EntityIdentifier"/> representing the parent or <c>null</c> if there is no parent</returns>
      private static EntityIdentifier GetParentTargetActivityIdentifier(ControlFlow entity, ExportContext context)
      {
         // TargetActivity is treated as the parent of the link. Null means there is no parent.
         Activity parent = entity.TargetActivity;
         if (parent != null)
         {
            // The identifier uses the target's runtime type and the id EntityManager gives within
            // this context.
            return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
         }
         return null;
      }

      /// <summary>
      /// Gets the OUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The OUID as a string</returns>
      public override string GetOuid(ControlFlow entity, ExportContext context)
      {
         // The OUID is delegated, like the UUID and CUID.
         return context.IElementExportInstance.GetOuid(entity, context);
      }

      /// <summary>
      /// Gets the identifier of the associated entities.
      /// <para/>
      /// We need those identifiers to set the reference id to the associated entity (Only overridden by Revisions)
      /// </summary>
      /// <param name="entity">Container for the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns><c>null</c> if there is no associated entity, otherwise the identifier of the associated entity</returns>
      private EntityIdentifier GetAssociatedSourceActivityIdentifier(ControlFlow entity, ExportContext context)
      {
         // A null source activity yields null instead of an identifier.
         Activity sourceActivity = entity.SourceActivity;
         if (sourceActivity != null)
         {
            // The runtime type selects the matching exporter for the referenced activity.
            return new EntityIdentifier(sourceActivity.GetType(), 
                                        EntityManager.GetIdentifier(sourceActivity, context));
         }
         return null;
      }

      /// <summary>
      /// Gets the CUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The CUID as a string</returns>
      public override string GetCuid(ControlFlow entity, ExportContext context)
      {
         // The CUID is delegated to the IElement export.
         return context.IElementExportInstance.GetCuid(entity, context);
      }

      /// <summary>
      /// Gets last revision id of the given entity.
      /// </summary>
      /// <param name="entity">the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The revision Id or -1 if there is no revision available</returns>
      public override Int64 GetLastRevisionId(ControlFlow entity, ExportContext context)
      {
         // The revision is looked up in the export's NHibernate session.
         ControlFlowRevision revision = entity.GetLastRevision(context.NHibernateSession);
         if (revision != null)
            return revision.ControlFlowRevisionPointId;
         // -1 signals that the control flow has no revision yet.
         return -1;
      }
      #endregion
   }
   #endregion
}
